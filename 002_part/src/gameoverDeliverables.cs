/*
 * Clears the static pause and stop flags on load, then reports a failed level when an object named
 * exitcollider leaves this trigger while play continues.
 */
using UnityEngine;

public class gameoverDeliverables : MonoBehaviour {

	private gameplay objGamePlay;
	void Awake(){
		gameplay.isPaused = false;
		gameplay.isGameStopped = false;
	}
	// Use this for initialization
	void Start () {
		objGamePlay = GameObject.Find("scriptObject").GetComponent<gameplay>();
	}

	void OnTriggerExit(Collider other) { 
		if(other.gameObject.name == "exitcollider" ){
			if(!gameplay.isGameStopped){
				objGamePlay.showLevelFailed();
			}
		}
    }
}
