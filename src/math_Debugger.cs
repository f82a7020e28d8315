/*
 * Pressing Z prints 48 values, four of each step.
 */
using UnityEngine;

public class math_Debugger : MonoBehaviour
{

    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        if( Input.GetKeyDown(KeyCode.Z))
        {
            for ( int i = 0; i<4*12; i++)
            {
                // Integer i/4: i=0..3 print 0.0417, i=4..7 print 0.125.
                print(0.0417f + (i/4)* 0.0833f);
            }
		}
	}
}
