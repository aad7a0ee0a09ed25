/*
 * Callbacks for billing support, purchased or canceled items, and setup completion.
 */
using UnityEngine;

public interface IInAppPurchaseListener {
	void OnBillingSupported(string message);
	void OnPurchasedItem(string item);
	void OnPurchaseCanceledItem(string item);
	void OnIAPInitialized();
}
