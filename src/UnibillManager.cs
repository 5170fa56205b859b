using UnityEngine;

//Bridge to the billing service: a paid product is saved in PlayerPrefs under its id with 1
public static class UnibillManager {
	static UnibillManager() {
		Unibiller.onPurchaseComplete += OnPurchaseComplete;
		Unibiller.onPurchaseFailed += OnPurchaseFailed;
	}

	public static void PurchaseItem(string productId) {
		GameManager.instance.transactionStarted = true;
		Unibiller.initiatePurchase(productId);
	}

	static void OnPurchaseComplete(string productId) {
		PlayerPrefs.SetInt(productId, 1);
		GameManager.instance.transactionStarted = false;
		AdsManager.instance.CheckAdsState();
		GameManager.instance.SendMessage("RefreshItems");
	}

	static void OnPurchaseFailed(string productId) {
		GameManager.instance.transactionStarted = false;
	}
}
