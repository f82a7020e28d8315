/*
 * Sets the Destruction name and the Hagalaz type after the base rune setup.
 */
using UnityEngine;

public class HagalazPickup : RunePickup
{
    protected override void Awake()
    {
        base.Awake();
        runeName = "Destruction";
        type = RuneType.Hagalaz;
    }
}
