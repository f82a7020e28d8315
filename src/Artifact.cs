/*
 * Base artifact component: inventory reference, position index and empty overridable lifecycle
 * hooks.
 */
using UnityEngine;

public class Artifact : MonoBehaviour {

    [HideInInspector]
    public Inventory_GUI inventory;
    public int position;

    public virtual void Awake() {
    }

    public virtual void Start () {
		
	}
	
	public virtual void Update () {
		
	}
}
