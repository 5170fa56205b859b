// Stand-in for the Unibill billing service: there is no store, so every purchase fails unpaid.
// Only a test's own call (PayNextPurchaseForTest) makes one purchase paid.
using System;
using UnityEngine;

public static class Unibiller {
	public static event Action<string> onPurchaseComplete, onPurchaseFailed;
	static bool payNext;

	public static void initiatePurchase(string productId) {
		if (payNext) {
			payNext = false;
			Debug.Log("Unibill: " + productId + " paid");
			onPurchaseComplete?.Invoke(productId);
		}
		else {
			Debug.Log("Unibill: " + productId + " failed: not paid");
			onPurchaseFailed?.Invoke(productId);
		}
	}

	public static void PayNextPurchaseForTest() { payNext = true; }
}
