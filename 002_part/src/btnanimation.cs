/*
 * Loops two alternating iTween scale animations on a cash text and a cash sign. Each phase
 * collapses one object, grows the other, then after a 1.5 s delay collapses that one and hands off
 * to the other method through oncomplete. Start begins the cycle, and Update disables an object's
 * iTween component while that object is inactive.
 */
using UnityEngine;

public class btnanimation : MonoBehaviour {
	
	public GameObject goTmCash, goSignCash;

	// Use this for initialization
	void Start () {
		// First phase: after 1.5 s the cash text collapses and doScale2 takes over.
		iTween.ScaleTo(goTmCash, iTween.Hash("x", 0, "time", 0.5, 
			"easetype", iTween.EaseType.linear, "islocal", true, "oncomplete", "doScale2", "oncompletetarget", 
			gameObject, "delay", 1.5));
	}
	
	// Update is called once per frame
	void Update () {
		// Tweens on hidden objects are switched off, not removed.
		if(!goSignCash.activeSelf) {
			iTween tweenSign = goSignCash.GetComponent<iTween>();
			if(tweenSign != null) {
				tweenSign.enabled = false;
			}
		}
		if(!goTmCash.activeSelf) {
			iTween tweenCash = goTmCash.GetComponent<iTween>();
			if(tweenCash != null) {
				tweenCash.enabled = false;
			}
		}
	}
	
	void doScale1() {
		iTween.ScaleTo(goSignCash, iTween.Hash("y", 0, "time", 0.5, 
			"easetype", iTween.EaseType.linear, "islocal", true));
		iTween.ScaleTo(goTmCash, iTween.Hash("x", 0.2, "time", 1.0, 
			"easetype", iTween.EaseType.linear, "islocal", true));
		iTween.ScaleTo(goTmCash, iTween.Hash("x", 0, "time", 0.5, 
			"easetype", iTween.EaseType.linear, "islocal", true, "oncomplete", "doScale2", "oncompletetarget", 
			gameObject, "delay", 1.5));
	}
	
	void doScale2() {
		iTween.ScaleTo(goTmCash, iTween.Hash("x", 0, "time", 0.5, 
			"easetype", iTween.EaseType.linear, "islocal", true));
		iTween.ScaleTo(goSignCash, iTween.Hash("y", 0.8, "time", 1.0, 
			"easetype", iTween.EaseType.linear, "islocal", true));
		iTween.ScaleTo(goSignCash, iTween.Hash("y", 0, "time", 0.5, 
			"easetype", iTween.EaseType.linear, "islocal", true, "oncomplete", "doScale1", "oncompletetarget", 
			gameObject, "delay", 1.5));
	}
}
