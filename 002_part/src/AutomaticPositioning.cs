using UnityEngine;

/// <summary>
/// Keeps a driving button in its place by the screen's edge on screens of other shapes than the design.
/// </summary>
public class AutomaticPositioning : MonoBehaviour {
	public float designAspect = 16f / 9f;

	public void SetPos() {
		Vector3 pos = transform.localPosition;
		pos.x = pos.x * ((float)Screen.width / Screen.height) / designAspect;
		transform.localPosition = pos;
	}
}
