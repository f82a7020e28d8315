/*
 * Declares the callback signatures the game uses for enemy state changes (walk or run speed passed
 * in, or none for attacking) and for events about runes, money earned, health bars, player
 * position and a stopped spear.
 */
using UnityEngine;

public static class Delegates  {


    public delegate void IdleState(float walkSpeed);
    public delegate void SpottedState(float runSpeed);
    public delegate void FleeState(float runSpeed);
    public delegate void AttackState();

    public delegate void RuneInitializedHandler();
    public delegate void MoneyEarnedHandler(GameObject sender, int amount);
    public delegate void HealthChangedHandler(HealthBar sender, float amount);
    public delegate void PlayerMovedHandler(Vector3 playerPosition);
    public delegate void SpearStoppedHandler();

     
}
