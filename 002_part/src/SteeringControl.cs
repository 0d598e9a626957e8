/*
 * Turns an on-screen steering-wheel object by mouse drag in the macOS editor or by touch
 * elsewhere. The result is kept in wheelAngle, clamped to plus or minus maximumAngle, and applied
 * as the object's local Z rotation. InitializeSteering must run before the first LateUpdate: it
 * caches the transform and projects the renderer bounds through camGUI into the screen rectangle
 * and center used for hit tests and angle math. While the wheel is held, each frame adds the
 * change in the pointer's angle from screen-up. Once released, the wheel returns toward zero at
 * wheelFreeSpeed degrees per second.
 */
using UnityEngine;

public class SteeringControl : MonoBehaviour {
	/// <summary>
	/// Eight corners of a box; sizes the shared corner arrays.
	/// </summary>
	private const int Size = 8;
	public float maximumAngle = 85.0f;	// angle of wheelturn
	public float wheelAngle;		

	public float wheelSize = 256;	
	private Rect wheelPosition;		
	private Vector2 wheelCenter;	
	public Vector2	deltaPivot = Vector2.zero;	

	public float wheelFreeSpeed =200.0f;
	private bool wheelBeingHeld = true; 

	/// <summary>
	/// fingerId of the touch that grabbed the wheel; -1 until one does.
	/// </summary>
	private int touchId = -1;
	
	private Vector2 touchPosition = Vector2.zero;
	/// <summary>
	/// Pointer angle from screen-up in the previous frame; the wheel turns by the difference from
	/// this.
	/// </summary>
	private float wheelTempAngle = 0.0f;
	private Transform trBtnSteering;
	private Rect rectSteering;

	/// <summary>
	/// Shared by all instances as scratch space for getBoundingRect; each call overwrites them.
	/// </summary>
	static public Vector3[] points = new Vector3[Size];
	static public Vector3[] pos = new Vector3[Size];
	public Camera camGUI;
	
	// Use this for initialization
	void Start () 
	{ 
	}

	public void InitializeSteering()	{
		trBtnSteering 	= this.transform;
		wheelBeingHeld 	= false;
		rectSteering = getBoundingRect(trBtnSteering, camGUI);
		wheelPosition 	= rectSteering;
		// The rect has a top-left origin, so y is flipped back to bottom-left screen space to
		// match pointer input, e.g. Screen.height 480, rect y 380, height 80 gives 480-380-40 =
		// 60.
		wheelCenter = new Vector2(wheelPosition.x+ wheelPosition.width*0.5f, Screen.height -wheelPosition.y-wheelPosition.height*0.5f);	
		wheelAngle = 0;
	}

	// Update is called once per frame
	void Update () {
	}

	void LateUpdate() { 
		if(Application.platform == RuntimePlatform.OSXEditor){	
			if(wheelBeingHeld)
			{	
				Vector2 pointerPosition = Input.mousePosition;
				// Vector2.Angle is unsigned (0 to 180), so the side of the center decides the turn
				// direction below.
				float angle = Vector2.Angle(Vector2.up, pointerPosition - wheelCenter);	 
				// Near the center small moves swing the angle wildly, so no turn is applied within
				// 20 pixels, though wheelTempAngle still updates.
				if(Vector2.Distance(pointerPosition, wheelCenter) > 20)
				{
					if(pointerPosition.x > wheelCenter.x)
					{
						// On the right, a growing angle means clockwise motion, which lowers
						// wheelAngle, e.g. 30 to 45 degrees subtracts 15.
						wheelAngle -= angle - wheelTempAngle;	
					}
					else
					{
						wheelAngle += angle - wheelTempAngle;	
					}
				}
				if(wheelAngle > maximumAngle)
				{
					wheelAngle = maximumAngle;
				}
				else if(wheelAngle < -maximumAngle)
				{
					wheelAngle = -maximumAngle;
				}
				wheelTempAngle = angle;
				// Check for mouse up
				if(Input.GetMouseButtonUp(0))	
				{
					wheelBeingHeld = false;	
				}
			} 
			else	
			{	// Check for mouse down
				if(Input.GetMouseButtonDown(0))	{
					// wheelPosition uses a top-left origin, so the mouse y is flipped before the
					// hit test.
					if(wheelPosition.Contains(new Vector2(Input.mousePosition.x,Screen.height -Input.mousePosition.y)))
					{
						wheelBeingHeld = true;
						wheelTempAngle = Vector2.Angle(Vector2.up, (Vector2)Input.mousePosition - wheelCenter);
					}
				}
				// Springs back when released: wheelFreeSpeed 200 at 60 fps is about 3.33 degrees a
				// frame, and an angle of 2 snaps to 0. The return skips this frame's rotation; the
				// next frame applies zero.
				if(Mathf.Approximately(0.0f, wheelAngle) == false) {
					float speed = wheelFreeSpeed*Time.deltaTime;
					if(Mathf.Abs(speed) > Mathf.Abs(wheelAngle)) {
						wheelAngle = 0;
						return;
					} else {
						if(wheelAngle > 0) {
							wheelAngle -= speed;	
						} else {
							wheelAngle += speed;	
						}
					}
				}
			} 
		}
		else	{
			if(wheelBeingHeld){	
				// Only the grabbing touch updates touchPosition; if it is absent this frame, the
				// last position is reused.
				foreach(Touch touch in Input.touches)
				{
					if(touch.fingerId == touchId){
						touchPosition = touch.position;
						// Check for touch up						
						if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled){
							wheelBeingHeld = false;
						}
					}	
				}	
				float angle = Vector2.Angle(Vector2.up, touchPosition - wheelCenter);
				if(Vector2.Distance(touchPosition, wheelCenter) > 20){
					if(touchPosition.x > wheelCenter.x)	{
						wheelAngle -= angle - wheelTempAngle;	
					} else {
						wheelAngle += angle - wheelTempAngle;	
					}
				}
				if(wheelAngle > maximumAngle){
					wheelAngle = maximumAngle;
				}else if(wheelAngle < -maximumAngle){
					wheelAngle = -maximumAngle;
				}
				wheelTempAngle = angle;
			}else{	
				foreach( Touch touch in Input.touches){
					Debug.Log("000");
					// Any touch beginning inside the rect grabs the wheel; if several do, the last
					// one in Input.touches wins.
					if(touch.phase == TouchPhase.Began){	
						if(wheelPosition.Contains(new Vector2(touch.position.x,Screen.height - touch.position.y))){
							wheelBeingHeld = true;
							wheelTempAngle = Vector2.Angle(Vector2.up, touch.position - wheelCenter);
							touchId = touch.fingerId;
						}
					}
				}
				if(Mathf.Approximately(0.0f, wheelAngle) == false) {
					float speed = wheelFreeSpeed*Time.deltaTime;
					if(Mathf.Abs(speed) > Mathf.Abs(wheelAngle)) {
						wheelAngle = 0;
						return;
					} else {
						if(wheelAngle > 0) {
							wheelAngle -= speed;	
						} else {
							wheelAngle += speed;	
						}
					}
				}	
			} 
		}		
		trBtnSteering.localRotation = Quaternion.Euler(0, 0, wheelAngle);
	}
	
	/// <summary>
	/// Screen rectangle, top-left origin, enclosing the projected corners of the renderer's world
	/// bounds, with no padding.
	/// </summary>
	static public Rect getBoundingRect(Transform obj, Camera cam) {
		return getBoundingRect(obj, cam, new Rect( 0, 0, 0, 0));
	}
	
	/// <summary>
	/// buffer's xMin and yMin move the origin up and left, and its xMax and yMax are added to width
	/// and height. obj needs a Renderer.
	/// </summary>
	static public Rect getBoundingRect(Transform obj, Camera cam, Rect buffer) {
		Vector3 center = obj.GetComponent<Renderer>().bounds.center;
		Vector3 extent = obj.GetComponent<Renderer>().bounds.extents;
		pos[0] = new Vector3(center.x - extent.x, center.y - extent.y, center.z - extent.z);
		pos[1] = new Vector3(center.x - extent.x, center.y - extent.y, center.z + extent.z);
		pos[2] = new Vector3(center.x - extent.x, center.y + extent.y, center.z - extent.z);
		pos[3] = new Vector3(center.x - extent.x, center.y + extent.y, center.z + extent.z);
		pos[4] = new Vector3(center.x + extent.x, center.y - extent.y, center.z - extent.z);
		pos[5] = new Vector3(center.x + extent.x, center.y - extent.y, center.z + extent.z);
		pos[6] = new Vector3(center.x + extent.x, center.y + extent.y, center.z - extent.z);
		pos[7] = new Vector3(center.x + extent.x, center.y + extent.y, center.z + extent.z);
		
		for (int i = 0; i < points.Length; i++) {
			points[i] = cam.WorldToScreenPoint(pos[i]);
			// Flip to top-left origin so the rect matches Rect.Contains checks made with flipped
			// pointer y.
			points[i].y = Screen.height - points[i].y;
		}
		
		float minX, maxX, minY, maxY;
		minX = maxX = points[0].x;
		minY = maxY = points[0].y;
		
		// Min and max start at the same point, so no point can beat both at once and one else-if
		// per axis is enough.
		for (int i = 0; i < points.Length; i++) {
			// X calcs
			if (points[i].x < minX) {
				minX = points[i].x;
			} else if (points[i].x > maxX) {
				maxX = points[i].x;
			}
			// Y calcs
			if (points[i].y < minY) {
				minY = points[i].y;
			} else if (points[i].y > maxY) {
				maxY = points[i].y;
			}
		}
		return new Rect(minX - buffer.xMin,
		                minY - buffer.yMin,
		                maxX - minX + buffer.xMax,
		                maxY - minY + buffer.yMax);
	}
}
