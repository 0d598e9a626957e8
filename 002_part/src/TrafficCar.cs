using UnityEngine;

public class TrafficCar : MonoBehaviour {
	
//	The car speed with which it moves along the road
	public float carSpeed = 1.0f;
	private Transform vehicleTrans;
	private float translation;
	private float VehicleXPos;
	
	// Use this for initialization
	void Start ()
	{
		vehicleTrans=transform;	
	}
		
	void StartCar ()
	{
	}
	
	void LateUpdate ()
	{
		moveCar();
	}

	void moveCar ()
	{
		// Moves carSpeed units per second along local negative Z, with no pause check.
		translation = Time.deltaTime * carSpeed;
		//Translating car ie moving car towards play direction
		vehicleTrans.Translate(0,0, -translation);
	}
}
