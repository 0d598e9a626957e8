using UnityEngine;

public class delCollider : MonoBehaviour {

	private int delCount;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Only logs deliverables leaving this trigger; it does not count them.
	/// </summary>
	void OnTriggerExit(Collider other) { 
        if ( other.tag == "deliverable" ) {
			Debug.Log(other.name);
		}
	}
}
