using UnityEngine;

/// <summary>
/// The level's state, on the gameplay scene's "scriptObject": pause and stop flags, the sounds, the
/// level's stopwatch and the level-failed popup.
/// </summary>
public class gameplay : MonoBehaviour {
	public static bool isPaused;
	public static bool isGameStopped;
	public AudioSource auCar, auButton;
	public System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
	public Transform trPlayerCar;
	public GameObject popupLevelFailed;

	void Awake() {
		// controls.Start and SmoothFollow read the target, so it is set before any Start.
		SmoothFollow.target = trPlayerCar;
	}

	void Start() {
		// The engine keeps timeScale across scene loads, and a level left from the pause popup set it to 0.
		Time.timeScale = 1;
		stopWatch.Start();
	}

	public void AllSoundOFF() {
		auCar.Stop();
	}

	public void AllSoundOn() {
		auCar.Play();
	}

	public void showLevelFailed() {
		isGameStopped = true;
		stopWatch.Stop();
		AllSoundOFF();
		popupLevelFailed.SetActive(true);
	}
}
