using UnityEngine;

/// <summary>
/// Drives the player's truck from the controls: the pedals, the gear and the chosen steering layout.
/// </summary>
public class Car : MonoBehaviour {
	public float motorInput;
	public float topSpeed = 12f;
	public float accelerationRate = 4f;
	public float brakeRate = 16f;
	public float slowRate = 2f;
	// Degrees a second at full speed, for a steering sensitivity of 1.
	public float turnRate = 20f;
	public float speed;
	public controls objControls;
	private SteeringControl objStrControl;

	void Start() {
		objStrControl = objControls.trSteering.GetComponent<SteeringControl>();
	}

	void Update() {
		if(gameplay.isGameStopped) {
			return;
		}
		if(objControls.isAccelerate) {
			motorInput = controls.isGearFwd ? 1f : -1f;
		}
		if(objControls.isBrake) {
			speed = Mathf.MoveTowards(speed, 0f, brakeRate * Time.deltaTime);
		}
		else if(objControls.isAccelerate) {
			speed = Mathf.MoveTowards(speed, motorInput * topSpeed, accelerationRate * Time.deltaTime);
		}
		else {
			speed = Mathf.MoveTowards(speed, 0f, slowRate * Time.deltaTime);
		}

		// Positive turns right.
		float turn = (objControls.isTurnRight ? 1f : 0f) - (objControls.isTurnLeft ? 1f : 0f);
		if(PlayerPrefs.GetInt("GameControl") == 2) {
			turn = -objStrControl.wheelAngle / objStrControl.maximumAngle;
		}
		else if(PlayerPrefs.GetInt("GameControl") == 1) {
			turn = Input.acceleration.x;
		}
		transform.Rotate(new Vector3(0, turn * turnRate * objControls.steeringSensitivityValue * (speed / topSpeed) * Time.deltaTime, 0));
		transform.Translate(0, 0, speed * Time.deltaTime);
	}
}
