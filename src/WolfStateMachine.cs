/*
 * Fills all four state slots with the base machine's default behaviours.
 */
using UnityEngine;

public class WolfStateMachine : AIStateMachine
{
    void Awake()
    {
        IdleState = DefaultIdle;
        AttackState = DefaultAttack;
        SpottedState = DefaultSpotted;
        FleeState = DefaultFlee;
    }

}
