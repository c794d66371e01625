// Stand-in of the ad SDK's ad component: it shows no ad, it only logs that one was asked for.
using UnityEngine;

public class SfAd : MonoBehaviour {

	public void ShowAd() {
		Debug.Log("ad shown");
	}
}
