/*
 * Drives whole game scenes through Example's text steps and checks what a player would see: the
 * active scene, which popups and buttons are shown, texts, material names and fields of the game's
 * components. xUnit makes a new SceneTests for each test, so the constructor clears saved
 * preferences, marks the all-levels product unbought and starts the example before every test. A
 * step names an action and an object, or runs time for a number of seconds. Results such as the
 * selected car and the stopped flag are read from static fields, which stay readable after the
 * scene changes.
 */
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The scene jobs, on the example's scenes and driven by its steps.
public class SceneTests {
	/// <summary>
	/// Store product id whose bought state each test sets; when it is bought, restoring unlocks
	/// every level.
	/// </summary>
	const string Product = "nighttrucker.alllevels";

	/// <summary>
	/// Preferences and purchase state are reset before Example.Start, so the started example sees a
	/// fresh install with nothing bought.
	/// </summary>
	public SceneTests() {
		PlayerPrefs.DeleteAll();
		GoogleIAB.setPurchased(Product, false);
		Application.platform = RuntimePlatform.Android;
		Example.Start();
	}

	/// <summary>
	/// Select is lazy, and ToArray makes every step run in the given order; Last then returns only
	/// the final step's reply, so Steps("tap:level0") gives that tap's reply, and an empty list
	/// throws.
	/// </summary>
	static string Steps(params string[] steps) => steps.Select(Example.Step).ToArray().Last();
	static GameObject Find(string name) => Example.Find(name);
	static string Text(string name) => Find(name).GetComponent<TextMesh>().text;
	/// <summary>
	/// Material names are how the tests tell a button's state, such as "selected" or "gearReverse".
	/// </summary>
	static string MaterialOf(string name) => Find(name).GetComponent<Renderer>().material.name;

	[Fact]
	public void OpenLevelStartsItAndLockedLevelOpensTheStore() {
		Steps("tap:level5", "run:1.5");
		Assert.Equal("levelselection", SceneManager.activeScene);
		Assert.True(Find("popupStore").activeInHierarchy);
		// While the store popup is open, tapping an unlocked level is answered with a refusal
		// instead of starting it.
		Assert.Contains("refused", Steps("tap:level0"));
		// Once the store is closed and a second has run, the same tap on level0 starts gameplay
		// with car 0.
		Steps("tap:btnStoreBack", "run:1", "tap:level0", "run:0.1");
		Assert.Equal("gameplay", SceneManager.activeScene);
		Assert.Equal(0, levelselection.selectedCar);
	}

	[Fact]
	public void UnpaidStoreFailsPurchaseAndRestore() {
		Steps("tap:level5", "run:1.5");
		Assert.True(Find("btnPurchase").activeInHierarchy);
		// With nothing bought, the store shows an empty price.
		Assert.Equal("", Text("price"));
		Steps("tap:btnPurchase", "run:1");
		Assert.Equal("Oops!\n Purchase failed", Text("message"));
		Assert.False(Find("popupStore").activeInHierarchy);
		Steps("tap:btnStoreMessageDone", "run:1", "tap:level5", "run:1.5", "tap:btnRestore", "run:1");
		Assert.Equal("Oops!\n Restore failed", Text("message"));
		Steps("tap:btnStoreMessageDone", "run:1", "tap:level1", "run:0.1");
		Assert.Equal("levelselection", SceneManager.activeScene);
		// After both failures, level1 is still locked and tapping it leaves the game in level
		// selection.
		Assert.True(Find("level1").transform.FindChild("lock").gameObject.activeSelf);
	}

	[Fact]
	public void BoughtProductIsRestoredAndOpensEveryLevel() {
		GoogleIAB.setPurchased(Product, true);
		Steps("tap:level5", "run:1.5");
		Assert.Equal("Product\nalready\npurchased\nrestore it", Text("title"));
		Assert.False(Find("btnPurchase").activeInHierarchy);
		Steps("tap:btnRestore", "run:1");
		Assert.StartsWith("Congratulations!", Text("message"));
		// Range(0, 24) covers level0 to level23, so every level's lock is checked, including the
		// one tapped next.
		Assert.All(Enumerable.Range(0, 24), i => Assert.False(Find("level" + i).transform.FindChild("lock").gameObject.activeSelf));
		Steps("tap:btnStoreMessageDone", "run:1", "tap:level23", "run:0.1");
		// The selected car follows the level index, here 23.
		Assert.Equal(23, levelselection.selectedCar);
	}

	[Fact]
	public void PedalsGearAndButtonsDriveTheTruck() {
		// Stored before level0 is tapped, so this control choice is already saved when the level
		// starts; the test then steers with the left and right buttons.
		PlayerPrefs.SetInt("GameControl", 0);
		Steps("tap:level0", "down:btnAccelerate");
		Transform truck = Find("truck").transform;
		Car car = truck.GetComponent<Car>();
		controls control = Find("controls").GetComponent<controls>();
		// Holding the accelerator leaves the truck's rigidbody unconstrained, so it can move.
		Assert.Equal(RigidbodyConstraints.None, truck.GetComponent<Rigidbody>().constraints);
		Steps("run:1", "up:btnAccelerate");
		float forward = truck.position.z;
		Assert.True(forward > 1);
		// One gearbox tap switches to reverse, and three seconds of throttle take the truck back
		// behind the z it reached going forward.
		Steps("tap:btnGearBox", "down:btnAccelerate", "run:3", "up:btnAccelerate");
		Assert.Equal("gearReverse", MaterialOf("btnGearBox"));
		Assert.True(truck.position.z < forward);
		// With both turn buttons held, the one pressed last wins; pressing left again below flips
		// it back.
		Steps("down:btnLeft", "down:btnRight");
		Assert.True(control.isTurnRight && !control.isTurnLeft);
		Steps("down:btnLeft");
		Assert.True(control.isTurnLeft && !control.isTurnRight);
		Steps("up:btnLeft", "down:btnBrake", "run:1", "up:btnBrake");
		Assert.Equal(0, car.speed);
		// Once the truck leaves through the exit collider, new pedal and steering presses are
		// ignored and the speed stays 0.
		Steps("exit:exitcollider", "down:btnAccelerate", "down:btnLeft", "run:1");
		Assert.False(control.isAccelerate || control.isTurnLeft);
		Assert.Equal(0, car.speed);
	}

	[Fact]
	public void PausePopupPausesAndKeepsItsSettings() {
		Steps("tap:level0", "tap:btnPause");
		// Pausing turns off the accelerator's collider and sets the time scale to 0; continuing
		// restores both.
		Assert.False(Find("btnAccelerate").GetComponent<Collider>().enabled);
		Assert.Equal(0, Time.timeScale);
		Assert.True(Find("popupSettings").activeSelf);
		Steps("tap:btnContinue");
		Assert.True(Find("btnAccelerate").GetComponent<Collider>().enabled);
		Assert.Equal(1, Time.timeScale);
		Assert.False(Find("popupSettings").activeSelf);

		controls control = Find("controls").GetComponent<controls>();
		Steps("tap:btnPause", "tap:btnsensitivityplus", "tap:btnsensitivityplus");
		Assert.Equal(3, control.steeringSensitivityValue);
		Assert.Equal(new Color(0, 1, 0.17f), Find("segment6").GetComponent<Renderer>().material.color);
		// Seven minus taps from 3 would reach -4, but the value stops at 0, the bottom of its
		// range.
		Steps(Enumerable.Repeat("tap:btnsensitivityminus", 7).ToArray());
		Assert.Equal(0, control.steeringSensitivityValue);
		Assert.Equal(new Color(1, 1, 1), Find("segment1").GetComponent<Renderer>().material.color);

		// These choices are made in the pause popup and must outlast the restart; side 1 puts the
		// accelerator at a negative local x.
		Steps("tap:btnSound", "tap:btnControl0", "tap:btnSide1", "tap:btnRestart", "run:0.1");
		Assert.Equal("gameplay", SceneManager.activeScene);
		Assert.Equal(0, Find("controls").GetComponent<controls>().steeringSensitivityValue);
		Assert.Equal("selected", MaterialOf("btnSound"));
		Assert.Equal("selected", MaterialOf("btnControl0"));
		Assert.Equal("side1Selected", MaterialOf("btnSide1"));
		Assert.True(Find("btnLeft").activeSelf);
		Assert.False(Find("btnSteering").activeSelf);
		Assert.True(Find("btnAccelerate").transform.localPosition.x < 0);

		Steps("tap:btnPause", "tap:btnHome", "run:0.1");
		Assert.Equal("menu", SceneManager.activeScene);
		Example.Start();
		Steps("tap:level0", "tap:btnPause", "tap:btnLevels", "run:0.1");
		Assert.Equal("levelselection", SceneManager.activeScene);
	}

	[Fact]
	public void CameraTakesTheSelectedTruckAndFollowsIt() {
		// Opens level1 in the game dictionary; while locked, a tap on it stays in level selection.
		CommonFunctions.changeGameDictionary("level1status", "1");
		Steps("tap:level1", "down:btnAccelerate", "run:2");
		SmoothFollow follow = Find("Main Camera").GetComponent<SmoothFollow>();
		AudioSource engine = Find("scriptObject").GetComponent<gameplay>().auCar;
		// Truck 1 sets the camera follow distance to 8 and the height to 4, and it uses the
		// engine1 clip.
		Assert.Equal((8f, 4f), (follow.distance, follow.height));
		Assert.Equal("engine1", engine.clip.name);
		Assert.True(engine.isPlaying);
		Vector3 truck = Find("truck").transform.position, camera = follow.transform.position;
		Assert.True(truck.z > 1);
		// After two seconds, the camera sits 8 behind the truck on z and 4 above it, to three
		// decimal places.
		Assert.Equal(truck.z - 8, camera.z, 3);
		Assert.Equal(truck.y + 4, camera.y, 3);
	}

	[Fact]
	public void CargoLeavingFailsTheLevelOnce() {
		// Losing the crate alone does not stop the game; only the exit collider below does.
		Steps("tap:level0", "run:0.5", "exit:crate");
		Assert.False(gameplay.isGameStopped);
		Steps("exit:exitcollider");
		gameplay game = Find("scriptObject").GetComponent<gameplay>();
		Assert.True(gameplay.isGameStopped);
		Assert.True(Find("popupLevelFailed").activeInHierarchy);
		Assert.False(game.stopWatch.IsRunning || game.auCar.isPlaying);
		// The popup is hidden by hand, so a second exit shows whether failure is handled again; it
		// stays hidden, so the level fails only once.
		Find("popupLevelFailed").SetActive(false);
		Steps("exit:exitcollider");
		Assert.False(Find("popupLevelFailed").activeSelf);
		Find("popupLevelFailed").SetActive(true);
		Steps("tap:btnRestart", "run:0.1");
		Assert.False(gameplay.isGameStopped);
		Assert.False(Find("popupLevelFailed").activeSelf);
	}
}
