using UnityEngine;

/// <summary>
/// Carries a tile's map value (1 wall, 11 lava, 21 ground), set on the tile prefabs, and the table
/// of sprite indices by value that CSVReader fills.
/// </summary>
public class ValueTracker : MonoBehaviour {

    [SerializeField]
    public int myValue;
    public Dict[] SpriteTable;

    [System.Serializable]
    public struct Dict {
        public int val;
        public int index;
    }
}
