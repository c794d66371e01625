using UnityEngine;

public class DeleteSaveGames : MonoBehaviour {

	void OnMouseDown(){
		// Stored keys alone would leave loaded levels marked finished, so their flags are reset
		// too.
		PlayerPrefs.DeleteAll ();
		for(int i = 0; i < LevelContainerScript.levelList.Count; i++){
			LevelContainerScript.levelList[i].GetComponent<LevelScript>().finished = false;
		}
	}
}
