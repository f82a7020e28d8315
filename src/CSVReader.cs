using UnityEngine;
using System.IO;

public class CSVReader : MonoBehaviour {

    [SerializeField]
    Transform obj;

    void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Pressing K rebuilds the table, so obj must carry a ValueTracker.
        if ( Input.GetKeyDown(KeyCode.K))
        {
            ValueTracker vt = obj.GetComponent<ValueTracker>();
            vt.SpriteTable = new ValueTracker.Dict[255];
            // The relative path resolves against the process working directory. The file needs at
            // least 255 "val,index" lines, because a missing line gives null and the parsing
            // throws.
            // Closed when this block ends, a parse failure included.
            using StreamReader reader = new StreamReader("Assets/PairsReordered.csv");
            for (int i = 0; i < 255; i++)
            {
                string line = reader.ReadLine();
                print(line);
                int val = int.Parse(line.Substring(0, line.IndexOf(",")));
                print(val);

                int index = int.Parse(line.Substring(line.IndexOf(",") + 1));
                print(index);

                vt.SpriteTable[i].val = val;
                vt.SpriteTable[i].index = index;
            }
        }
	}
}
