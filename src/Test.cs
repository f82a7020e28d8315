/*
 * Plays the default clip of the object's Animation component when the object starts, then waits
 * for that clip's length before the Start coroutine ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Test : MonoBehaviour {
    public AnimationClip test;
    Animation myAnim;
	// Use this for initialization
	IEnumerator Start () {
        myAnim = GetComponent<Animation>();
        myAnim.Play(myAnim.clip.name);
        yield return new WaitForSeconds(myAnim.clip.length);
    }
	
}
