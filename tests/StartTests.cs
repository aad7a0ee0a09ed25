/*
 * Checks the splash and credits scenes: the splash's timed switch to the menu, the credits list's
 * automatic scroll, which stops at its end or once moved by hand, and the ways back to the menu
 * with the prefs each one sets.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void SplashOpensTheMenuAfterOneSecond()
	{
		Driver.Start("splash", "wait 50");
		// The switch must come after the first 50 waits and no later than 70.
		Assert.Equal("splash", Application.loadedLevelName);
		Driver.Type("wait 20");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Equal(1, Driver.Pref(PlayerPrefsKeys.OpenedMenuFromScene));
	}

	[Fact]
	public void CreditsScrollByThemselvesUntilMoved()
	{
		Driver.Start("credits", "wait 120");
		var list = Driver.Find<UIScrollList>("CreditsSlider");
		float early = list.ScrollPosition;
		Driver.Type("wait 120");
		// The position must be above zero and more than doubled after an equal further wait, so
		// scrolling keeps going rather than stopping early.
		Assert.True(early > 0 && list.ScrollPosition > 2 * early);
		list.ScrollListTo(0.1f);
		Driver.Type("wait 60");
		Assert.Equal(0.1f, list.ScrollPosition);
	}

	[Fact]
	public void CreditsScrollingStopsAtTheEnd()
	{
		Driver.Start("credits", "wait 3000");
		Assert.Equal(1f, Driver.Find<UIScrollList>("CreditsSlider").ScrollPosition);
	}

	[Theory]
	[InlineData("press Back")]
	[InlineData("back")]
	public void CreditsReturnToTheMenu(string command)
	{
		Driver.Start("credits", "wait 5\n" + command);
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Equal(1, Driver.Pref(PlayerPrefsKeys.OpenedMenuFromScene));
	}

	[Fact]
	public void CreditsAfterAPauseOpenTheMenuAsANewSession()
	{
		Driver.Start("credits", "wait 5\npause\npress Back");
		// A pause before leaving makes the menu open as a new session, with both prefs at 0
		// instead of 1.
		Assert.Equal(0, Driver.Pref(PlayerPrefsKeys.OpenedMenuFromScene));
		Assert.Equal(0, Driver.Pref(PlayerPrefsKeys.SessionDiedTimes));
	}

	[Fact]
	public void CreditsMoreGamesOpensTheLink()
	{
		Assert.Contains("ad: link opened", Driver.Start("credits", "wait 5\npress MoreGames"));
	}
}
