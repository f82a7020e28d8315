/*
 * Sets the FireBlast name and the Sowilo type after the base setup. Its tutorial step spawns
 * tutObj two units below the pickup.
 */
using UnityEngine;

public class KenazPickup : RunePickup
{
    [SerializeField] private GameObject tutObj;

    protected override void Awake()
    {
        base.Awake();
        runeName = "FireBlast";
        type = RuneType.Sowilo;
    }

    protected override void TutorialFunction()
    {
        Instantiate(tutObj, new Vector3(0, -2, 0) + transform.position, Quaternion.identity);
    }
}
