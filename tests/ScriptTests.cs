/*
 * Runs single game scripts inside a scene built by the test, advancing the engine loop frame by
 * frame with fixed time steps. The assembly attribute stops xUnit from running tests in parallel,
 * because Time, Input, the gameplay flags and the console are static and shared by all tests. Each
 * test calls Load with a builder that lays out its objects, then drives frames with Run or Press
 * and checks transforms, materials and logged output.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The scripts that need no scene, each on objects laid out by the test and run by the engine's loop.
public class ScriptTests {
	/// <summary>
	/// Static state outlives each test, so time, pause flags, platform and touches are reset for
	/// every new instance.
	/// </summary>
	public ScriptTests() {
		Time.time = 0;
		Time.timeScale = 1;
		gameplay.isPaused = gameplay.isGameStopped = false;
		Application.platform = RuntimePlatform.Android;
		Input.touches = new Touch[0];
	}

	/// <summary>
	/// The builder ignores the scene name and just runs build; the zero-length frame after the load
	/// does the first frame's work without advancing time.
	/// </summary>
	static void Load(Action build) {
		SceneManager.sceneBuilder = name => build();
		SceneManager.LoadScene("test");
		PlayerLoop.Frame(0);
	}

	/// <summary>
	/// The frame count is seconds divided by step, rounded: Run(2.25f) makes 45 frames of 0.05 s,
	/// and Run(4, 1) makes four frames of one second.
	/// </summary>
	static void Run(float seconds, float step = 0.05f) {
		for (int i = 0; i < Math.Round(seconds / step); i++) PlayerLoop.Frame(step);
	}

	/// <summary>
	/// Each object gets a renderer whose material is named after it, so scripts that change
	/// materials have one to work on.
	/// </summary>
	static T Add<T>(string name, Vector3 position = default) where T : Component, new() {
		GameObject go = new GameObject(name);
		go.transform.localPosition = position;
		go.AddComponent<Renderer>().material = new Material(name);
		return go.AddComponent<T>();
	}

	[Fact]
	public void ScrollUVOffsetsComeFromElapsedTime() {
		ScrollUV road = null;
		ScrollUV1 flat = null, deep = null;
		Load(() => {
			road = Add<ScrollUV>("road");
			flat = Add<ScrollUV1>("flat");
			// At 0.25 per second, four seconds give a y offset of 0.25 × 4 = 1, as checked below.
			flat.scrollSpeed_Y = 0.25f;
			deep = Add<ScrollUV1>("deep");
			deep.z = 1;
		});
		Run(4, 1);
		Assert.Equal(new Vector2(2, 2), road.GetComponent<Renderer>().material.mainTextureOffset);
		Assert.Equal(new Vector2(2, 1), flat.GetComponent<Renderer>().material.mainTextureOffset);
		Assert.Equal(new Vector2(2, 2), deep.GetComponent<Renderer>().material.mainTextureOffset);
	}

	[Fact]
	public void RotateObjectTurnsAboutItsAxisUnlessPausedOrStopped() {
		RotateObject[] rotators = new RotateObject[3];
		Load(() => {
			for (int i = 0; i < 3; i++) {
				rotators[i] = Add<RotateObject>("pickup" + i);
				rotators[i].rotationSpeed = 45;
				// Substring gives the axes "x", "Y" and "z" in turn, so rotator 1 has an
				// upper-case axis and still turns about y.
				rotators[i].rotaionAxis = "xYz".Substring(i, 1);
			}
		});
		Run(1, 1);
		// At 45 degrees per second, one second gives 45 degrees about the chosen axis.
		Assert.Equal(new Vector3(45, 0, 0), rotators[0].transform.eulerAngles);
		Assert.Equal(new Vector3(0, 45, 0), rotators[1].transform.eulerAngles);
		Assert.Equal(new Vector3(0, 0, 45), rotators[2].transform.eulerAngles);
		gameplay.isPaused = true;
		Run(1, 1);
		gameplay.isPaused = false;
		gameplay.isGameStopped = true;
		Run(1, 1);
		// Still 45: neither the paused second nor the stopped second turned it.
		Assert.Equal(new Vector3(0, 45, 0), rotators[1].transform.eulerAngles);
	}

	[Fact]
	public void TrafficCarDrivesAlongTheRoad() {
		TrafficCar car = null;
		Load(() => {
			car = Add<TrafficCar>("traffic", new Vector3(1, 0, 50));
			car.carSpeed = 2;
			car.transform.localRotation = Quaternion.Euler(0, 180, 0);
		});
		// Two half-second frames at speed 2 move the car 2 × 1 = 2 along z, from 50 to 52, with x
		// unchanged.
		Run(1, 0.5f);
		Assert.Equal(52, car.transform.position.z, 3);
		Assert.Equal(1, car.transform.position.x, 3);
	}

	[Fact]
	public void CashSignAndTextShrinkAndGrowInTurn() {
		btnanimation anim = null;
		Load(() => {
			anim = Add<btnanimation>("cash");
			anim.goTmCash = new GameObject("tmCash");
			anim.goSignCash = new GameObject("signCash");
		});
		Transform text = anim.goTmCash.transform, sign = anim.goSignCash.transform;
		// At 1, 3.25, 5.25 and 7.25 seconds: the text waits, shrinks as the sign grows, grows as the sign shrinks.
		float[] expected = { 1, 1, 0, 0.8f, 0.2f, 0, 0, 0.8f };
		for (int i = 0; i < expected.Length; i += 2) {
			// Runs of 1, 2.25, 2 and 2 seconds reach the checks at 1, 3.25, 5.25 and 7.25 seconds;
			// each expected pair is text x scale, then sign y scale.
			Run(i == 0 ? 1 : i == 2 ? 2.25f : 2);
			Assert.Equal(expected[i], text.localScale.x, 3);
			Assert.Equal(expected[i + 1], sign.localScale.y, 3);
		}
	}

	[Theory]
	[InlineData(RuntimePlatform.Android)]
	[InlineData(RuntimePlatform.OSXEditor)]
	public void SteeringWheelFollowsTheDragAndReturnsWhenLetGo(RuntimePlatform platform) {
		SteeringControl wheel = null;
		Load(() => {
			Camera gui = Add<Camera>("camGUI", new Vector3(0, 0, -10));
			gui.orthographic = true;
			gui.orthographicSize = 2;
			wheel = Add<SteeringControl>("btnSteering", new Vector3(-2.5f, -1.1f, 0));
			wheel.transform.localScale = new Vector3(1.5f, 1.5f, 1);
			wheel.camGUI = gui;
			wheel.InitializeSteering();
		});
		Application.platform = platform;
		// The wheel's centre is at (190, 162) on the screen: press above it, drag right of it, lift.
		Press(new Vector2(190, 262), TouchPhase.Began);
		Press(new Vector2(290, 162), TouchPhase.Moved);
		Assert.Equal(-wheel.maximumAngle, wheel.wheelAngle);
		// eulerAngles reports angles in 0 to 360, so -maximumAngle appears as 360 - maximumAngle.
		Assert.Equal(360 - wheel.maximumAngle, wheel.transform.localRotation.eulerAngles.z, 3);
		Press(new Vector2(290, 162), TouchPhase.Ended);
		// Input is cleared after the lift, so no press or release is seen during the half second
		// in which the wheel returns to 0.
		Input.touches = new Touch[0];
		Input.mouseButtonUp = false;
		Run(0.5f);
		Assert.Equal(0, wheel.wheelAngle);
	}

	/// <summary>
	/// Sets both the touch and the mouse state, so the same presses drive either the touch or the
	/// mouse path; each press runs one 0.02 s frame.
	/// </summary>
	static void Press(Vector2 at, TouchPhase phase) {
		Input.touches = new[] { new Touch { fingerId = 1, position = at, phase = phase } };
		Input.mousePosition = at;
		Input.mouseButtonDown = phase == TouchPhase.Began;
		Input.mouseButtonUp = phase == TouchPhase.Ended;
		PlayerLoop.Frame(0.02f);
	}

	[Fact]
	public void DelColliderLogsADeliverableThatLeaves() {
		delCollider trigger = null;
		Collider crate = null, truck = null;
		Load(() => {
			trigger = Add<delCollider>("delCollider");
			crate = Add<Collider>("crate");
			crate.gameObject.tag = "deliverable";
			truck = Add<Collider>("truck");
		});
		// Console output is captured so that what delCollider writes can be compared, and it is
		// restored before the assertion.
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		trigger.gameObject.SendMessage("OnTriggerExit", truck);
		trigger.gameObject.SendMessage("OnTriggerExit", crate);
		Console.SetOut(console);
		// Only the crate, tagged deliverable, is logged; the truck's exit writes nothing.
		Assert.Equal("crate" + Environment.NewLine, log.ToString());
	}
}
