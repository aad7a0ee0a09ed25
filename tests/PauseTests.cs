/*
 * Drives the game scene through scripted commands and preset prefs to check pausing. Pausing by
 * button, back or a pause command freezes time and shows the pause menu with lives and coins, and
 * pausing saves coins picked up. The pause menu's sound, menu and extra-lives buttons change the
 * mute, the scene and the store prefs. Each test starts its own scene, sends more commands with
 * Driver.Type, then reads scene objects and prefs.
 */
using UnityEngine;
using Xunit;
using static PlayerPrefsKeys;

public class PauseTests
{
	[Theory]
	[InlineData("press PauseButton")]
	[InlineData("back")]
	[InlineData("pause")]
	public void PauseStopsTimeAndShowsTheMenuCoinsAndLives(string command)
	{
		Driver.Start("game", "wait 60\n" + command, (Coins, 50), (ExtraLives, 2));
		Assert.True(Driver.Find<PauseButton>("PauseButton").IsPaused);
		Assert.Equal(0f, Time.timeScale);
		Assert.NotNull(GameObject.Find("PauseBackground"));
		Assert.NotNull(GameObject.Find("PauseMenuButton"));
		Assert.NotNull(GameObject.Find("SoundButton"));
		Assert.Equal("2", Driver.Find<SpriteText>("ItemLifeLabel").Text);
		Assert.Equal("50", Driver.Find<SpriteText>("CoinsLabel").Text);
		// The goat's height is kept while paused; if it is unchanged after 30 more waits, play
		// really stopped and not only the time scale.
		float y = Manager.Goat.Y;
		Driver.Type("wait 30");
		Assert.Equal(y, Manager.Goat.Y);
		// Back undoes only a pause it opened; the other two cases resume through the button.
		Driver.Type(command == "back" ? "back" : "press PauseButton");
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(GameObject.Find("PauseBackground"));
		Assert.Null(GameObject.Find("PauseMenuButton"));
	}

	[Fact]
	public void PausingStashesTheCoinsPickedUp()
	{
		Driver.Start("game", "wait 40", (Coins, 50));
		Driver.Place("Coin", 0, 0);
		// The coin at the origin is taken during the short wait, so pausing writes 50 + 1 = 51 to
		// prefs and to the label.
		Driver.Type("wait 2\npress PauseButton");
		Assert.Equal(51, Driver.Pref(Coins));
		Assert.Equal("51", Driver.Find<SpriteText>("CoinsLabel").Text);
	}

	[Fact]
	public void SoundButtonInThePauseMenuFlipsMute()
	{
		Driver.Start("game", "wait 10\npress PauseButton\npress SoundButton");
		Assert.Equal(1, Driver.Pref(IsMute));
		Driver.Type("press PauseButton");
		// The volume is read only after resuming, so the mute chosen in the pause menu must still
		// hold in play.
		Assert.Equal(0f, AudioListener.volume);
		Driver.Type("press PauseButton\npress SoundButton\npress PauseButton");
		Assert.Equal(0, Driver.Pref(IsMute));
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void MenuButtonOpensTheMenu()
	{
		Driver.Start("game", "wait 10\npress PauseButton\npress PauseMenuButton");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1, Driver.Pref(OpenedMenuFromScene));
	}

	[Fact]
	public void ExtraLivesButtonOffersTheStore()
	{
		Driver.Start("game", "wait 10\npress PauseButton\npress ExtraLivesButton");
		Assert.StartsWith("Want to buy some extra lives?", Driver.Find<SpriteText>("Message").Text);
		Driver.Type("press Button_No");
		Assert.Null(GameObject.Find("Message"));
		Driver.Type("press ExtraLivesButton\npress Button_Yes");
		Assert.Equal("store", Application.loadedLevelName);
		Assert.Equal((int)SubShopTypes.ExtraLife, Driver.Pref(GoToSubShop));
	}
}
