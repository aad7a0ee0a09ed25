/*
 * The store scene: the main store with its sub-shops (coins, cannons, extra lives) side by side,
 * the camera that slides between them, the labels and the slider of what the player holds, the
 * billing plug-in's object, the purchase dialog, and the game over that Back may return to.
 */
using UnityEngine;

public static partial class Scenes
{
	static void RegisterStore()
	{
		Host.Register("store", () => {
			Camera().gameObject.Add<CameraStore>(c => c.speed = 5);
			Obj("UICamera");
			Obj("Store_CameraHelper");
			Obj("SubStore_CameraHelper", 480, 0);
			AdCaller();
			var store = Obj("Store").Add<Store>(s => s.gameOverPrefab = GameOverPrefab());
			Button("Back", store, "Back", -120, 220);
			Button("BuyCoinsButton", store, "BuyCoins", 0, 100);
			Button("TradeCannonButton", store, "TradeCannon", 0, 0);
			Button("TradeExtraLifesButton", store, "TradeExtraLifes", 0, -100);
			SubShop<PurchaseCoinsManager>("PurchaseCoinsDialog", "Buy_Button_0", "Purchase_Icons_Package_0");
			SubShop<TradeCannonManager>("TradeCannonDialog", "TradeCannonButton_0", "TradeCannon_0");
			SubShop<TradeExtraLiveManager>("TradeExtraLiveDialog", "TradeExtraLiveButton_0", "TradeExtraLive_0");
			Label("CoinsLabel", 400, 220, null).gameObject.Add<ItemQtyLabel>();
			Label("CannonLabel", 400, 200, null).gameObject.Add<ItemQtyLabel>();
			Label("ExtraLivesLabel", 400, 180, null).gameObject.Add<ItemQtyLabel>();
			Obj("Slider", 0, 160).Add<UIScrollList>().gameObject.Add<Slider>(s => s.itens = new[] {
				SliderItem("TransparentItem", null), SliderItem("CoinsItem", "SliderCoinsLabel"),
				SliderItem("CannonItem", "SliderCannonLabel"), SliderItem("ExtraLivesItem", "SliderExtraLifesLabel"),
			});
			Sound(Obj("CashMachineSound"), 1);
			Obj("InAppPurchasePlugin").Add<InAppPurchase>();
			Dialog();
			Music();
		});
	}

	/// <summary>A sub-shop dialog, to the right of the store, with its manager and four buttons invoking it.</summary>
	static void SubShop<T>(string name, string button, string method) where T : MonoBehaviour
	{
		var dialog = Obj(name, 480, 0);
		var manager = dialog.Add<T>();
		for (int i = 1; i <= 4; i++)
			Button(button + i, manager, method + i, -100 + 60 * i, -60 * i + 150, dialog).gameObject.SetActive(false);
	}

	/// <summary>A list item of the slider, with the label that shows one of the player's counts.</summary>
	static GameObject SliderItem(string name, string label)
	{
		var item = Obj(name).Add<UIListItem>(i => { i.width = 320; i.height = 40; }).gameObject;
		if (label != null)
			Label(label, 100, 0, item);
		return Host.Prefab(item);
	}
}
