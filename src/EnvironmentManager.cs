/*
 * Keeps static lists of lava, geyser and environment objects and drives them from one physics
 * loop. Awake creates fresh lists and keeps the first instance as the singleton, destroying later
 * copies. In the "Main" scene, each FixedUpdate updates lava near the player and activates
 * visible, inactive environment objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnvironmentManager : MonoBehaviour {

	public static List<LavaScript> lavaScripts;
	public static List<LavaGeyser> lavaGeysers;
	public static List<EnvironmentObject> envObjects;

	private static EnvironmentManager instance;


	
	public static EnvironmentManager Instance {
		get {
			return instance;
		}
	}

	public void AddScript(LavaScript scr) {

		// The list is created on first use, so registering works even while it is still null.
		if (lavaScripts == null) {
			lavaScripts = new List<LavaScript>();
		}

		lavaScripts.Add(scr);
	}

	public void AddGeyser(LavaGeyser scr) {

		if (lavaGeysers == null) {
			lavaGeysers = new List<LavaGeyser>();
		}


		lavaGeysers.Add(scr);
	
	}

	/// <summary>
	/// Expects Awake to have created all three lists; a null list would throw here.
	/// </summary>
	public void ClearAll() {
		lavaScripts.Clear();
		envObjects.Clear();
		lavaGeysers.Clear();
	}

	// Use this for initialization
	void Awake () {
		lavaGeysers = new List<LavaGeyser>();
		lavaScripts = new List<LavaScript>();
		envObjects = new List<EnvironmentObject>();

		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy(gameObject);
		}

	}
	
	void FixedUpdate () {

		if (SceneManager.GetActiveScene().name == "Main") {

			Vector3 playerPos = GameManager.Instance.Player.transform.position;
			
			foreach (LavaScript scr in lavaScripts) {
				// The Vector3 positions become Vector2, so depth is ignored: lava at (3,4,10) is 5
				// units from a player at the origin.
				if (Vector2.Distance(scr.transform.position, playerPos) < Constants.PROCESS_RANGE) {
					scr.MyFixedUpdate();
				}
			}

			foreach (EnvironmentObject obj in envObjects) {
				// The IsActive check keeps Activate from being called again on an object that is
				// already active.
				if (obj.GetComponent<SpriteRenderer>().isVisible && !obj.IsActive) {
					obj.Activate();
				}
			}

		} 
	}

	

}
