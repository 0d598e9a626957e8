using UnityEngine;

/// <summary>
/// The game's data, kept in PlayerPrefs. On first run level 0 is open ("1") and every other level
/// locked ("0").
/// </summary>
public class CommonFunctions {
	// One level for each of the trucks that SmoothFollow knows.
	public static int totalLevels = 24;

	private static void initGameDictionary() {
		if(PlayerPrefs.HasKey("level0status")) {
			return;
		}
		for(int i = 0; i < totalLevels; i++) {
			PlayerPrefs.SetString("level" + i + "status", i == 0 ? "1" : "0");
		}
	}

	public static string getGameDictionaryData(string key) {
		initGameDictionary();
		return PlayerPrefs.GetString(key);
	}

	public static void changeGameDictionary(string key, string value) {
		initGameDictionary();
		PlayerPrefs.SetString(key, value);
	}
}
