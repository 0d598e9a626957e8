/*
 * Spins its object each frame about one axis named by a letter, at rotationSpeed degrees per
 * second, frozen while gameplay is paused or stopped.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour {
	public float rotationSpeed;
	public string rotaionAxis;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(gameplay.isPaused || gameplay.isGameStopped) {
			return;	
		}
		// Any other rotaionAxis value leaves the object unrotated.
		if(rotaionAxis == "X" || rotaionAxis == "x")	{
			this.transform.Rotate(new Vector3(rotationSpeed, 0,0)  * Time.deltaTime);	
		}
		else if(rotaionAxis == "Y" || rotaionAxis == "y")	{
			this.transform.Rotate(new Vector3(0, rotationSpeed,0)  * Time.deltaTime);	
		}
		else if(rotaionAxis == "Z" || rotaionAxis == "z")	{
			this.transform.Rotate(new Vector3(0, 0,rotationSpeed)  * Time.deltaTime);	
		}
	}
}
