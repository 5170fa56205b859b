// Stand-in for the appnext ad SDK: it prints that the popup shows.
using UnityEngine;

public static class appnextAndroid {
	public static void showPopupInActivity(string placementId) { Debug.Log("appnext: a popup shows (" + placementId + ")"); }
}
