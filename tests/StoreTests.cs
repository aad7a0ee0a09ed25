/*
 * Checks the store scene. It opens on the sub shop named in prefs, with the camera slid to it.
 * Coins trade for cannons and extra lives after a yes/no dialog, and billing gives a failed
 * answer. Purchase callbacks sent by name add coins and turn ads off. Back leads to the store, the
 * menu or a restored game over. Tests set prefs, wait for the store to settle, press buttons, then
 * compare dialog text, labels and prefs.
 */
using UnityEngine;
using Xunit;
using static PlayerPrefsKeys;

public class StoreTests
{
	/// <summary>
	/// Reads the dialog text at the moment of the call, so each use sees the latest message.
	/// </summary>
	static string Message { get { return Driver.Find<SpriteText>("Message").Text; } }

	[Theory]
	[InlineData(SubShopTypes.Coins, "Buy_Button_01")]
	[InlineData(SubShopTypes.Cannon, "TradeCannonButton_01")]
	[InlineData(SubShopTypes.ExtraLife, "TradeExtraLiveButton_01")]
	public void OpensOnTheSubShopAskedForAndTheCameraSlidesToIt(SubShopTypes shop, string button)
	{
		Driver.Start("store", "wait 100", (GoToSubShop, (int)shop));
		Assert.NotNull(GameObject.Find(button));
		// Only the requested sub shop's button may exist; the other two must be absent.
		foreach (var other in new[] { "Buy_Button_01", "TradeCannonButton_01", "TradeExtraLiveButton_01" })
			Assert.Equal(other == button, GameObject.Find(other) != null);
		Assert.True(Camera.mainCamera.transform.position.x > 470);
		Assert.True(GameObject.Find("UICamera").transform.position.x > 470);
		// The sub shop request is reset to 0 once used.
		Assert.Equal(0, Driver.Pref(GoToSubShop));
	}

	[Fact]
	public void TradingCoinsForCannonsAsksThenUpdatesCountsLabelsAndSlider()
	{
		Driver.Start("store", "wait 100\npress TradeCannonButton_01", (Coins, 7000), (GoToSubShop, 2));
		Assert.Equal("Do you want to trade 6000 coins for 3 cannons?", Message);
		Driver.Type("press Button_Yes");
		// 7000 less 6000 leaves 1000, so the next trade fails because 1000 is below 6000 and no
		// Yes button is shown.
		Assert.Equal(1000, Driver.Pref(Coins));
		Assert.Equal(3, Driver.Pref(Cannons));
		Assert.Equal(1, Driver.Pref(UseCannons));
		Assert.Equal("1000", Driver.Find<SpriteText>("CoinsLabel").Text);
		Assert.Equal("3", Driver.Find<SpriteText>("CannonLabel").Text);
		Assert.Equal("3", Driver.Find<SpriteText>("SliderCannonLabel").Text);
		Assert.True(Driver.Find<AudioSource>("CashMachineSound").isPlaying);
		Driver.Type("press TradeCannonButton_01");
		Assert.Equal("You do not have enough coins!", Message);
		Assert.Null(GameObject.Find("Button_Yes"));
	}

	[Fact]
	public void TradingCoinsForExtraLivesAsksThenUpdatesCounts()
	{
		Driver.Start("store", "wait 100\npress TradeExtraLiveButton_02", (Coins, 30000), (GoToSubShop, 3));
		Assert.Equal("Do you want to trade 27000 coins for 3 extra lives?", Message);
		Driver.Type("press Button_No");
		// Pressing No leaves the coins untouched; only the later Yes turns 30000 into 30000 −
		// 27000 = 3000.
		Assert.Equal(30000, Driver.Pref(Coins));
		Driver.Type("press TradeExtraLiveButton_02\npress Button_Yes");
		Assert.Equal(3000, Driver.Pref(Coins));
		Assert.Equal(3, Driver.Pref(ExtraLives));
		Assert.Equal("3", Driver.Find<SpriteText>("ExtraLivesLabel").Text);
		Assert.Equal("3", Driver.Find<SpriteText>("SliderExtraLifesLabel").Text);
	}

	[Fact]
	public void BuyingCoinsGoesToBillingWhichAnswersUnpaid()
	{
		Driver.Start("store", "wait 100\npress Buy_Button_02", (Coins, 500), (GoToSubShop, 1));
		Assert.Equal("Purchase failed", Message);
		Assert.Equal(500, Driver.Pref(Coins));
		// After the failed billing answer the button is back in its NORMAL state and the coins are
		// unchanged.
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, Driver.Find<UIButton>("Buy_Button_02").controlState);
		Assert.Contains("billing: purchase of coins_25k not made", Driver.Printed);
	}

	[Fact]
	public void BackInASubShopReturnsToTheStoreThenToTheMenu()
	{
		Driver.Start("store", "wait 100\nback\nwait 100", (GoToSubShop, 3));
		Assert.Equal("store", Application.loadedLevelName);
		Assert.True(Camera.mainCamera.transform.position.x < 2);
		Driver.Type("back");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Equal(1, Driver.Pref(OpenedMenuFromScene));
	}

	[Fact]
	public void BackReturnsToTheGameOverItCameFrom()
	{
		// Prefs are set without starting a scene, and the name is stored as a string pref, so the
		// store is loaded as if reached from a game over with score 321.
		Driver.Fresh((FromStoreBackToGameOver, 1), (CurrentScore, 321), (HighScore, 999));
		PlayerPrefs.SetString(PlayerName.ToString(), "Ann");
		Host.Load("store");
		Driver.Type("wait 5\npress Back\nwait 1");
		var gameOver = GameObject.Find("GameOver(Clone)").transform;
		Assert.Equal("321", gameOver.Find("ScoreLabel").GetComponent<SpriteText>().Text);
		Assert.Equal("999", gameOver.Find("HighScore").GetComponent<SpriteText>().Text);
		Assert.Equal("Ann", gameOver.Find("NameTextField").GetComponent<UITextField>().Text);
		// Once back on the game over, the slider and store objects must be gone.
		Assert.Null(GameObject.Find("Slider"));
		Assert.Null(GameObject.Find("Store"));
	}

	[Theory]
	[InlineData("coins_10k", 10000, 0)]
	[InlineData("coins_50k", 50000, 0)]
	[InlineData("coins_100k", 100000, 1)]
	public void PurchasedItemAddsItsCoinsAndTurnsAdsOff(string item, int coins, int doNotBother)
	{
		Driver.Start("store", "wait 5\nsend PurchaseCoinsDialog OnPurchasedItem " + item, (Coins, 5));
		Assert.Equal(5 + coins, Driver.Pref(Coins));
		Assert.Equal(1, Driver.Pref(NoAds));
		// Of the three items only coins_100k sets DoNotBotherTheUsers, while each one sets NoAds;
		// coins_50k, for example, turns 5 coins into 50005.
		Assert.Equal(doNotBother, Driver.Pref(DoNotBotherTheUsers));
		Assert.Equal("Thank you for purchasing " + coins + " coins!", Message);
		Assert.Equal((5 + coins).ToString(), Driver.Find<SpriteText>("SliderCoinsLabel").Text);
	}

	[Fact]
	public void CanceledPurchaseSaysItFailed()
	{
		Driver.Start("store", "wait 5\nsend PurchaseCoinsDialog OnPurchaseCanceledItem coins_25k", (Coins, 5));
		Assert.Equal("Purchase failed", Message);
		// A cancel shows the same failure message as an unpaid purchase and adds nothing.
		Assert.Equal(5, Driver.Pref(Coins));
	}
}
