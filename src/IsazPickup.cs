/*
 * Sets the IceBlast name and the Isaz type after the base rune setup.
 */
using UnityEngine;

public class IsazPickup : RunePickup
{
    protected override void Awake()
    {
        base.Awake();
        runeName = "IceBlast";
        type = RuneType.Isaz;
    }
}
