using UnityEngine;

public class DeleteSaveGames : MonoBehaviour {

	void OnMouseDown(){
		// Stored keys alone would leave loaded levels marked finished and unlocked, so their flags
		// are reset too; the first level is unlocked without a key.
		PlayerPrefs.DeleteAll ();
		for(int i = 0; i < LevelContainerScript.levelList.Count; i++){
			LevelContainerScript.levelList[i].GetComponent<LevelScript>().finished = false;
			LevelContainerScript.levelList[i].GetComponent<LevelScript>().unlocked = i == 0;
		}
	}
}
