using UnityEngine;

/// <summary>
/// The inventory screen an artifact belongs to; Artifact only holds a reference to it.
/// </summary>
public class Inventory_GUI : MonoBehaviour {
}
