/*
 * Drain rune pickup: names its rune after the base Awake. Its tutorial spawns a wolf on the tile
 * below and freezes time for 10 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NaudizPickup : RunePickup
{

    protected override void Awake()
    {
        base.Awake();
        runeName = "Drain";
        type = RuneType.Naudiz;
    }

    protected override IEnumerator Tutorial()
    {
        Vector3 pos = transform.position;
        GameManager.Instance.SpawnWolf(new Vector3((int)pos.x, (int)pos.y - 1, (int)pos.z));
        StartCoroutine(GameManager.Instance.FreezeTime(10));
        yield return new WaitForSeconds(1);
    }

}
