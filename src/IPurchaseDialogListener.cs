/*
 * Confirm or cancel outcomes; both trade managers register for them with SetListener.
 */
using UnityEngine;

public interface IPurchaseDialogListener {
	void ConfirmPurchase();
	void CancelPurchase();
}
