using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the level objects, its children, and the index of the level being played for the whole run.
/// </summary>
public class LevelContainerScript : MonoBehaviour {
	public static List<GameObject> levelList = new List<GameObject>();
	public static int currentLevel;
	
	void Awake () {
		if(!ContainerClass.sessionStarted) {	//first load in this run
			levelList = new List<GameObject>();
			foreach(Transform level in transform) {
				levelList.Add(level.gameObject);
			}
			DontDestroyOnLoad(gameObject);
			ContainerClass.sessionStarted = true;
		}
	}
}
