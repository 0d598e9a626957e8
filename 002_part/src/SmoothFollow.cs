using UnityEngine;

public class SmoothFollow : MonoBehaviour {

	// The target we are following
	public static Transform target;
	// The distance in the x-z plane to the target
	public float distance = 0.2f;
	// the height we want the camera to be above the target	
	public float height = 0.08f;
	public float heightDamping = 70;
	public float rotationDamping = 10;
	private int carNo = 4;
	public Camera camMain;
	private bool blnTopCam = false;
	private Transform transform;
	public AudioClip[] audioclipCar;
	private gameplay objGamePlay;

	void Awake()	{
	}

	void Start() {
		transform = this.gameObject.transform;
		carNo = levelselection.selectedCar;
		objGamePlay	= GameObject.Find("scriptObject").GetComponent<gameplay>();
		// Only the main camera sets distance, height and engine clip per car. Car numbers 0..23
		// form eight groups of three, so audioclipCar needs eight entries. Other numbers keep the
		// inspector values. Every instance still plays the clip.
		if(this.gameObject.tag == "MainCamera")	{
			switch (carNo) {
				case 0:
				case 12:
				case 23:
					distance = 6.5f; height 		= 4.5f; 
					objGamePlay.auCar.clip		= audioclipCar[0];
					break;
				case 1:
				case 8:
				case 19:
					distance = 8f; height = 4f; 
					objGamePlay.auCar.clip		= audioclipCar[1];
					break;
				case 2:
				case 13:
				case 20:
					distance = 8f; height = 4f; 
					objGamePlay.auCar.clip		= audioclipCar[2];
					break;
				case 3:
				case 9:
				case 16:
					distance = 7.5f; height = 5f; 
					objGamePlay.auCar.clip		= audioclipCar[3];
					break;
				case 4:
				case 14:
				case 21:
					distance = 8.5f; height = 5f; 
					objGamePlay.auCar.clip		= audioclipCar[4];
					break;
				case 5:
				case 10:
				case 17:
					distance = 8f; height = 5f; 
					objGamePlay.auCar.clip		= audioclipCar[5];
					break;
				case 6:
				case 15:
				case 22:
					distance = 10f; height = 5f; 
					objGamePlay.auCar.clip		= audioclipCar[6];
					break;
				case 7:
				case 11:
				case 18:
					distance = 7.5f; height = 4f; 
					objGamePlay.auCar.clip		= audioclipCar[7];
					break;
			}
		}
		objGamePlay.auCar.Play();
	}
	
	void LateUpdate () {
			float wantedRotationAngle = target.eulerAngles.y;
			float wantedHeight = target.position.y + height;
			
			// Lerp t is damping times deltaTime, clamped to 1. At 60 fps, rotationDamping 10 gives
			// t of about 0.17 per frame, while heightDamping 70 gives 1.17, so the height snaps at
			// once.
			float currentRotationAngle = transform.eulerAngles.y;
			float currentHeight = transform.position.y;
			
			// Damp the rotation around the y-axis
			currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
			
			// Damp the height
			currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
			
			// Convert the angle into a rotation
			Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
			
			// Set the position of the camera on the x-z plane to:
			// distance meters behind the target
			transform.position = target.position;
			// The offset follows the damped heading, so the camera swings behind the target after
			// the target turns.
			transform.position -= currentRotation * Vector3.forward * distance;
			Vector3 tempVec = transform.position;
			// Set the height of the camera
			tempVec.y = currentHeight;
			transform.position = tempVec;
			
			// Always look at the target
			this.transform.LookAt (target);

			// This replaces the LookAt result: pitch is fixed at 23 degrees, yaw is the damped
			// angle and roll is zero.
			transform.localRotation = Quaternion.Euler (23f, currentRotationAngle, 0);
	}
}
