// A small working replacement for the iTween tweening library: a MonoBehaviour added to the object
// that it tweens. It waits for "delay", brings the named axes of localScale or of the (local) position
// to their values over "time" with the ease, then sends "oncomplete" to "oncompletetarget".
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { linear, easeOutBack }

	Hashtable args;
	bool scale, running;
	float elapsed;
	Vector3 from;

	public static Hashtable Hash(params object[] keysAndValues) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i < keysAndValues.Length; i += 2) hash[keysAndValues[i]] = keysAndValues[i + 1];
		return hash;
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time) => ScaleTo(target, Hash("x", scale.x, "y", scale.y, "z", scale.z, "time", time));
	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, true);
	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, false);

	static void Launch(GameObject target, Hashtable args, bool scale) {
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.scale = scale;
	}

	/// <summary>
	/// A missing key gives 0 in this stub, so a tween without "time" jumps to its end in the first
	/// frame; iTween itself defaults time to 1 second.
	/// </summary>
	float Number(string key) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : 0;

	Vector3 Current {
		get => scale ? transform.localScale : (Equals(args["islocal"], true) ? transform.localPosition : transform.position);
		set {
			if (scale) transform.localScale = value;
			else if (Equals(args["islocal"], true)) transform.localPosition = value;
			else transform.position = value;
		}
	}

	void Update() {
		float delay = Number("delay"), time = Number("time");
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!running) {
			running = true;
			from = Current;
		}
		float t = time <= 0 ? 1 : Math.Min(1, (elapsed - delay) / time);
		// Without easeOutBack this stub moves linearly, while iTween's default ease is
		// easeOutExpo.
		if (Equals(args["easetype"], EaseType.easeOutBack)) {
			const float s = 1.70158f;
			t = 1 + (s + 1) * (t - 1) * (t - 1) * (t - 1) + s * (t - 1) * (t - 1);
		}
		Vector3 v = Current;
		if (args.ContainsKey("x")) v.x = from.x + (Number("x") - from.x) * t;
		if (args.ContainsKey("y")) v.y = from.y + (Number("y") - from.y) * t;
		if (args.ContainsKey("z")) v.z = from.z + (Number("z") - from.z) * t;
		Current = v;
		if (elapsed - delay < time) return;
		enabled = false;
		gameObject.RemoveComponent(this);
		if (args["oncomplete"] is string message) {
			GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
			if (args.ContainsKey("oncompleteparams")) target.SendMessage(message, args["oncompleteparams"]);
			else target.SendMessage(message);
		}
	}
}
