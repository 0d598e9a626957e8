using UnityEngine;

public delegate void ObserverColliderTouchEventHandler(ObserverTouch source);

/// <summary>
/// What a touch on a button carries to its handlers: the button's collider.
/// </summary>
public class ObserverTouch {
	public Collider TouchCollider;

	public ObserverTouch(Collider touchCollider) {
		TouchCollider = touchCollider;
	}
}

/// <summary>
/// Sits on a button that has a Collider and raises TouchDown and TouchUp when the engine reports the
/// button pressed and released.
/// </summary>
public class ObserverCollider : MonoBehaviour {
	public event ObserverColliderTouchEventHandler TouchDown;
	public event ObserverColliderTouchEventHandler TouchUp;

	void OnMouseDown() {
		if(TouchDown != null) {
			TouchDown(new ObserverTouch(GetComponent<Collider>()));
		}
	}

	void OnMouseUp() {
		if(TouchUp != null) {
			TouchUp(new ObserverTouch(GetComponent<Collider>()));
		}
	}
}
