// Stand-in of the analytics SDK: it sends nothing, it only logs what would be tracked.
using UnityEngine;

public class Sparrow {
	static Sparrow instance = new Sparrow();

	public static Sparrow GetInstance() {
		return instance;
	}

	public void TrackLevel(int level) {
		Debug.Log("analytics: level " + level);
	}
}
