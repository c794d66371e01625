using UnityEngine;

/// <summary>
/// One level of the level menu. The flags that GameManager saves are read back when it loads.
/// </summary>
public class LevelScript : MonoBehaviour {
	public string levelName;
	public bool finished;
	public bool unlocked;
	
	void Awake () {
		// A saved flag only ever sets one; the scene unlocks the first level itself.
		if(PlayerPrefs.GetInt("Finished" + levelName) == 1) {
			finished = true;
		}
		if(PlayerPrefs.GetInt("Unlocked" + levelName) == 1) {
			unlocked = true;
		}
	}
}
