// The start: an example that does the engine's part and no more. It lays out the two scenes that the
// scripts load, as the editor's scene files would hold them (blank materials and clips in place of
// art), runs the player loop at 60 frames a second and feeds the taps and touches given as steps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Example {
	static List<GameObject> objects = new List<GameObject>();
	static Vector2? finger;

	public static void Main(string[] steps) {
		Start();
		foreach (string step in steps) Console.WriteLine(Step(step));
	}

	public static void Start() {
		SceneManager.sceneBuilder = Build;
		Input.touches = new Touch[0];
		finger = null;
		SceneManager.LoadScene("levelselection");
		Frame();
	}

	static void Frame() {
		PlayerLoop.Frame(1f / 60);
		if (finger.HasValue) Input.touches = new[] { new Touch { position = finger.Value, phase = TouchPhase.Stationary } };
	}

	// Any object of the scene by name: the active one first.
	public static GameObject Find(string name) => GameObject.Find(name) ?? objects.FirstOrDefault(o => o.name == name);

	public static string Step(string step) {
		string[] parts = step.Split(':', 2);
		string arg = parts.Length > 1 ? parts[1] : "";
		float[] numbers = arg.Split(',').Select(n => float.TryParse(n, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0).ToArray();
		switch (parts[0]) {
			case "tap":
				return Mouse(arg, "OnMouseDown") ?? Mouse(arg, "OnMouseUp") ?? "tapped " + arg;
			case "down":
				return Mouse(arg, "OnMouseDown") ?? "pressed " + arg;
			case "up":
				return Mouse(arg, "OnMouseUp") ?? "released " + arg;
			case "run":
				int frames = (int)Math.Round(numbers[0] * 60);
				for (int i = 0; i < frames; i++) Frame();
				return "ran " + frames + " frames in scene " + SceneManager.activeScene;
			case "touch":
				Vector2 at = new Vector2(numbers[0], numbers.Length > 1 ? numbers[1] : 0);
				Input.touches = new[] { new Touch { position = at, phase = finger.HasValue ? TouchPhase.Moved : TouchPhase.Began } };
				finger = at;
				Frame();
				return "finger at " + at;
			case "lift":
				if (!finger.HasValue) return "lift: no finger down";
				Input.touches = new[] { new Touch { position = finger.Value, phase = TouchPhase.Ended } };
				finger = null;
				Frame();
				Input.touches = new Touch[0];
				return "finger lifted";
			case "tilt":
				Input.acceleration = new Vector3(numbers[0], 0, 0);
				Frame();
				return "tilted to " + numbers[0];
			case "exit":
				Collider leaving = Find(arg)?.GetComponent<Collider>();
				if (leaving == null) return "exit: no collider named " + arg;
				foreach (GameObject o in objects.Where(o => o.activeInHierarchy).ToList()) o.SendMessage("OnTriggerExit", leaving);
				Frame();
				return arg + " left the triggers";
			case "show":
				return Show(arg);
		}
		return "unknown step " + step;
	}

	// Sends the engine's mouse message to the active object NAME; null when it was sent.
	static string Mouse(string name, string message) {
		Collider collider = GameObject.Find(name)?.GetComponent<Collider>();
		if (collider == null || !collider.enabled) return message + " to " + name + " refused: no active " + name + " with its collider on";
		collider.gameObject.SendMessage(message);
		Frame();
		return null;
	}

	static string Show(string name) {
		GameObject go = Find(name);
		if (go == null) return "show: no object named " + name;
		Transform t = go.transform;
		Material material = go.GetComponent<Renderer>().material;
		string line = name + ": position " + t.position + ", rotation " + t.eulerAngles + ", scale " + t.localScale
			+ (go.activeInHierarchy ? ", active" : ", inactive") + ", material " + material.name + " " + material.color + ", offset " + material.mainTextureOffset;
		TextMesh text = go.GetComponent<TextMesh>();
		if (text != null) line += ", text \"" + text.text.Replace("\n", "\\n") + "\"";
		foreach (MonoBehaviour script in t.GetComponentsInChildren<MonoBehaviour>(true).Where(b => b.gameObject == go)) {
			line += "; " + script.GetType().Name + ":";
			foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
				line += " " + field.Name + "=" + Format(field.GetValue(script));
			}
		}
		return line;
	}

	static string Format(object value) {
		if (value is Array array) return "[" + string.Join(",", array.Cast<object>().Select(Format)) + "]";
		if (value is Component component) return component.name;
		if (value is GameObject go) return go.name;
		if (value is Material material) return material.name;
		if (value is AudioClip clip) return clip.name;
		if (value is AudioSource source) return (source.clip == null ? "none" : source.clip.name) + (source.isPlaying ? " playing" : " stopped");
		return value == null ? "null" : value.ToString().Replace("\n", "\\n");
	}

	static void Build(string scene) {
		objects.Clear();
		if (scene == "levelselection") LevelSelection();
		else if (scene == "gameplay") Gameplay();
		else Console.WriteLine("loaded scene " + scene + ": the example lays out nothing for it");
	}

	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		go.AddComponent<Renderer>().material = new Material(name);
		objects.Add(go);
		return go;
	}

	static ObserverCollider Button(string name, Transform parent, float x, float y, float z = 0) {
		GameObject go = Make(name, parent, x, y, z);
		go.AddComponent<Collider>();
		return go.AddComponent<ObserverCollider>();
	}

	static TextMesh Text(string name, Transform parent) => Make(name, parent).AddComponent<TextMesh>();

	static void LevelSelection() {
		GameObject camera = Make("Main Camera", null, 0, 0, -10);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		levelselection levels = camera.AddComponent<levelselection>();
		levels.allColliders = new ObserverCollider[CommonFunctions.totalLevels];
		for (int i = 0; i < levels.allColliders.Length; i++) {
			levels.allColliders[i] = Button("level" + i, null, i % 6 * 2 - 5, 3 - i / 6 * 2);
			Make("lock", levels.allColliders[i].transform);
		}

		Store store = Make("store").AddComponent<Store>();
		levels.objStore = store;
		store.auButton = store.gameObject.AddComponent<AudioSource>();
		store.auButton.clip = new AudioClip("click");
		store.matBtnNormal = new Material("btnNormal");
		store.matBtnSel = new Material("btnSelected");
		GameObject storeParent = Make("storeParent"), messageParent = Make("storeMessageParent");
		store.popupStore = Make("popupStore", storeParent.transform, 0, 25.5f, -1);
		Text("title", store.popupStore.transform).text = "Unlock\nall levels";
		Text("price", store.popupStore.transform);
		store.popupStoreMessage = Make("popupStoreMessage", messageParent.transform, 0, 25.5f, -1);
		store.tmStoreMsg = Text("message", store.popupStoreMessage.transform);
		Transform popup = store.popupStore.transform;
		store.allColliders = new[] { Button("btnPurchase", popup, -2, -1), Button("btnRestore", popup, 0, -1),
			Button("btnStoreBack", popup, 2, -1), Button("btnStoreMessageDone", store.popupStoreMessage.transform, 0, -1) };
		store.btnStorePurchase = store.allColliders[0].gameObject;
		store.btnStoreRestore = store.allColliders[1].gameObject;
		store.btnStoreMessageDone = store.allColliders[3].gameObject;
		store.btnStorePurchase.SetActive(false);
		storeParent.SetActive(false);
		messageParent.SetActive(false);
	}

	// A driving button that keeps its place by the screen's edge.
	static ObserverCollider Pad(string name, Transform parent, float height = 1) {
		ObserverCollider button = Button(name, parent, 0, -1.1f, -5);
		button.transform.localScale = new Vector3(1, height, 1);
		button.gameObject.AddComponent<AutomaticPositioning>();
		return button;
	}

	static void Gameplay() {
		gameplay game = Make("scriptObject").AddComponent<gameplay>();
		game.auCar = game.gameObject.AddComponent<AudioSource>();
		game.auButton = game.gameObject.AddComponent<AudioSource>();
		game.auButton.clip = new AudioClip("click");
		GameObject truck = Make("truck");
		truck.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX;
		Car car = truck.AddComponent<Car>();
		game.trPlayerCar = truck.transform;
		GameObject camera = Make("Main Camera", null, 0, 4, -7);
		camera.tag = "MainCamera";
		SmoothFollow follow = camera.AddComponent<SmoothFollow>();
		follow.camMain = camera.AddComponent<Camera>();
		follow.audioclipCar = Enumerable.Range(0, 8).Select(i => new AudioClip("engine" + i)).ToArray();

		// The buttons sit far below the road, seen by their own orthographic camera.
		Camera gui = Make("camGUI", null, 0, -100, -10).AddComponent<Camera>();
		gui.orthographic = true;
		gui.orthographicSize = 2;
		controls control = Make("controls", null, 0, -100).AddComponent<controls>();
		control.camGUI = gui;
		Transform panel = control.transform;
		ObserverCollider accelerate = Pad("btnAccelerate", panel, 1.2f), brake = Pad("btnBrake", panel, 0.8f);
		ObserverCollider left = Pad("btnLeft", panel), right = Pad("btnRight", panel), gear = Pad("btnGearBox", panel);
		GameObject wheel = Make("btnSteering", panel, 0, -1.1f, -5);
		wheel.transform.localScale = new Vector3(1.5f, 1.5f, 1);
		wheel.AddComponent<SteeringControl>().camGUI = gui;
		wheel.AddComponent<AutomaticPositioning>();
		control.allColliders = new[] { accelerate, brake, left, right, gear, Button("btnPause", panel, 0, 1.6f, -5) };
		control.trAcc = accelerate.transform;
		control.trBrake = brake.transform;
		control.trLeft = left.transform;
		control.trRight = right.transform;
		control.trGear = gear.transform;
		control.trSteering = wheel.transform;
		control.arrMats = new[] { "selected", "unselected", "side0Selected", "side0", "side1Selected", "side1", "gearForward", "gearReverse" }
			.Select(name => new Material(name)).ToArray();

		GameObject settings = Make("popupSettings", panel, 0, 0, -6);
		string[] names = { "btnContinue", "btnRestart", "btnHome", "btnLevels", "btnControl0", "btnControl1", "btnControl2",
			"btnSide0", "btnSide1", "btnsensitivityplus", "btnsensitivityminus", "btnSound" };
		GameObject failed = Make("popupLevelFailed", panel, 0, 0, -6);
		control.popupColliders = names.Select((name, i) => Button(name, settings.transform, i % 4 - 1.5f, 1 - i / 4))
			.Concat(new[] { Button("btnRestart", failed.transform, -1, -1), Button("btnLevels", failed.transform, 1, -1) }).ToArray();
		GameObject bar = Make("sensitivityBar", settings.transform, -1, -1.5f);
		for (int i = 1; i <= 6; i++) Make("segment" + i, bar.transform, i * 0.3f, 0);
		control.trSensitivityBar = bar.transform;
		control.popupSettings = settings;
		game.popupLevelFailed = failed;
		car.objControls = control;
		settings.SetActive(false);
		failed.SetActive(false);

		Make("road", null, 0, -0.1f, 100).AddComponent<ScrollUV>();
		Make("sign", null, 4, 2, 30).AddComponent<ScrollUV1>().z = 1;
		RotateObject pickup = Make("pickup", null, 0, 1, 40).AddComponent<RotateObject>();
		pickup.rotationSpeed = 90;
		pickup.rotaionAxis = "Y";
		TrafficCar traffic = Make("trafficCar", null, -3, 0, 120).AddComponent<TrafficCar>();
		traffic.carSpeed = 8;
		btnanimation cash = Make("cashSign", null, 5, 3, 60).AddComponent<btnanimation>();
		cash.goTmCash = Text("tmCash", cash.transform).gameObject;
		cash.goSignCash = Make("signCash", cash.transform);
		Make("cargoTrigger", truck.transform, 0, 1).AddComponent<gameoverDeliverables>();
		GameObject crate = Make("crate", truck.transform, 0, 1.5f);
		crate.tag = "deliverable";
		crate.AddComponent<Collider>();
		Make("exitcollider", crate.transform).AddComponent<Collider>();
		Make("deliveryTrigger", null, 0, 0, 200).AddComponent<delCollider>();
	}
}
