/*
 * Removes this object's Enemy component from the assigned controller's living-enemy list when the
 * object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Boss_Enemy_Script : MonoBehaviour
{
    [HideInInspector]
    public Boss_Controller controller;

    void OnDestroy()
    {
        controller.livingEnemyList.Remove(this.GetComponent<Enemy>());
    }
}
