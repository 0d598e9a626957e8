using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The level list, on the level scene's "Main Camera": an open level starts the game, a locked one
/// opens the store.
/// </summary>
public class levelselection : MonoBehaviour {
	public static int selectedCar;
	// The level buttons "level0" to "level23", in order.
	public ObserverCollider[] allColliders;
	public Store objStore;

	void Start() {
		// The engine keeps timeScale across scene loads, and a level left from the pause popup set it to 0.
		Time.timeScale = 1;
		foreach(ObserverCollider eachCollider in allColliders) {
			eachCollider.TouchUp += new ObserverColliderTouchEventHandler(processButtonsUp);
		}
		SetLevels();
	}

	public void processButtonsUp(ObserverTouch source) {
		int level = int.Parse(source.TouchCollider.name.Substring("level".Length));
		if(CommonFunctions.getGameDictionaryData("level" + level + "status") == "1") {
			selectedCar = level;
			SceneManager.LoadScene("gameplay");
		}
		else {
			BindButtonColliders(false);
			objStore.FetchProducts();
		}
	}

	public void BindButtonColliders(bool isEnable) {
		foreach(ObserverCollider eachCollider in allColliders) {
			eachCollider.GetComponent<Collider>().enabled = isEnable;
		}
	}

	public void SetLevels() {
		for(int i = 0; i < allColliders.Length; i++) {
			bool locked = CommonFunctions.getGameDictionaryData("level" + i + "status") == "0";
			allColliders[i].transform.FindChild("lock").gameObject.SetActive(locked);
		}
	}
}
