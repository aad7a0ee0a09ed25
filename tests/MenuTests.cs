/*
 * Runs the menu scene and checks its animation, its buttons and the settings they save: the
 * bouncing goat and wrapping clouds, the delay before Play responds, back quitting, muting, the
 * cannon toggle and its offer, ads and the offline banner, and one music object carried across
 * scenes. Printed output comes from Driver.Start, Restart and Printed, and settings are read back
 * as preferences.
 */
using UnityEngine;
using Xunit;
using static PlayerPrefsKeys;

public class MenuTests
{
	[Fact]
	public void GoatBouncesOnTheTreeAndCloudsScrollAndWrap()
	{
		Driver.Start("menu", "wait 20");
		var goat = GameObject.Find("Goat").transform;
		float rising = goat.position.y;
		// Twenty frames in the goat is rising; twenty-five frames later it is lower and plays the
		// down animation.
		Assert.Equal("up", goat.GetComponent<PackedSprite>().GetCurAnim().name);
		Driver.Type("wait 25");
		Assert.True(goat.position.y < rising);
		Assert.Equal("down", goat.GetComponent<PackedSprite>().GetCurAnim().name);
		var cloud1 = GameObject.Find("Cloud01").transform;
		var cloud2 = GameObject.Find("Cloud02").transform;
		Assert.True(cloud1.position.x < 0 && cloud1.position.x < cloud2.position.x);
		Driver.Type("wait 1000");
		// After 1000 frames cloud1 has passed cloud2, so the clouds have scrolled and wrapped.
		Assert.True(cloud1.position.x > cloud2.position.x);
	}

	[Fact]
	public void PlayButtonDipsWhenTheGoatLands()
	{
		Driver.Start("menu", "wait 1");
		var button = Driver.Find<UIButton>("PlayButton");
		Assert.Equal(1, button.GetCurAnim().GetCurPosition());
		Driver.Type("wait 10");
		Assert.Equal(0, button.GetCurAnim().GetCurPosition());
	}

	[Fact]
	public void PlayShowsLoadingOnlyAfterTwentyFrames()
	{
		// At frame ten the press does nothing; a press after twenty more frames plays the sound
		// and shows loading, and the GUI and music are gone two frames later.
		Driver.Start("menu", "wait 10\npress PlayButton");
		Assert.NotNull(GameObject.Find("GUI"));
		Assert.Null(GameObject.Find("Loading(Clone)"));
		Driver.Type("wait 20");
		Driver.Find<UIButton>("PlayButton").Press();
		Assert.True(Driver.Find<AudioSource>("PlaySound").isPlaying);
		Assert.NotNull(GameObject.Find("Loading(Clone)"));
		Driver.Type("wait 2");
		Assert.Null(GameObject.Find("GUI"));
		Assert.Null(GameObject.Find("BG_Music"));
	}

	[Fact]
	public void BackQuits()
	{
		// Start returns what the scene printed, so the quit call shows in its text, and Host
		// records the request.
		Assert.Contains("Application.Quit", Driver.Start("menu", "wait 2\nback"));
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void SoundButtonMutesAndTheRestartKeepsIt()
	{
		Driver.Start("menu", "wait 2\npress SoundButton");
		Assert.Equal(1, Driver.Pref(IsMute));
		Assert.Equal(0f, AudioListener.volume);
		// Restart keeps the same preferences file, so the mute survives and the toggle loads in
		// state 1.
		Driver.Restart("menu", "wait 2");
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(1, Driver.Find<UIStateToggleBtn>("SoundButton").StateNum);
		Driver.Type("press SoundButton");
		Assert.Equal(0, Driver.Pref(IsMute));
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void CannonToggleWithoutCannonsOffersTheStarterCannon()
	{
		// With no cannons the toggle shows the offer; No closes it, and Yes opens the store at the
		// cannon sub-shop.
		Driver.Start("menu", "wait 2\npress CannonToogleButton");
		Assert.Equal("Wanna a head start? Get the starter cannon!", Driver.Find<SpriteText>("Message").Text);
		Assert.Equal(1, Driver.Find<UIStateToggleBtn>("CannonToogleButton").StateNum);
		Driver.Type("press Button_No");
		Assert.Null(GameObject.Find("Message"));
		Assert.Equal("menu", Application.loadedLevelName);
		Driver.Type("press CannonToogleButton\npress Button_Yes");
		Assert.Equal("store", Application.loadedLevelName);
		Assert.Equal((int)SubShopTypes.Cannon, Driver.Pref(GoToSubShop));
	}

	[Fact]
	public void CannonToggleWithCannonsFlipsTheirUse()
	{
		Driver.Start("menu", "wait 2", (Cannons, 3), (UseCannons, 1));
		Assert.Equal("3", Driver.Find<SpriteText>("CannonsLabel").Text);
		Assert.Equal(0, Driver.Find<UIStateToggleBtn>("CannonToogleButton").StateNum);
		Driver.Type("press CannonToogleButton");
		// Each press flips UseCannons between 1 and 0 without showing the offer.
		Assert.Equal(0, Driver.Pref(UseCannons));
		Driver.Type("press CannonToogleButton");
		Assert.Equal(1, Driver.Pref(UseCannons));
		Assert.Null(GameObject.Find("Message"));
	}

	[Fact]
	public void AdsShowOnANewSessionOnly()
	{
		// Each Start is a fresh run: a plain start prints the fullscreen ad, coming from another
		// scene or having NoAds suppresses it, and the more-games link opens either way.
		Assert.Contains("ad: fullscreen", Driver.Start("menu", "wait 2"));
		Assert.DoesNotContain("ad: fullscreen", Driver.Start("menu", "wait 2", (OpenedMenuFromScene, 1)));
		Assert.DoesNotContain("ad: ", Driver.Start("menu", "wait 2", (NoAds, 1)));
		Assert.Contains("ad: link opened", Driver.Start("menu", "wait 2\npress MoreGames"));
		Assert.Contains("ad: link opened", Driver.Start("menu", "wait 2\npress MoreGames", (NoAds, 1)));
	}

	[Fact]
	public void OfflineBannerShowsWhenEnabledAndOpensTheLink()
	{
		Driver.Start("menu", "wait 2");
		Assert.Null(GameObject.Find("Banner"));
		Driver.Type("send OfflineAd Enable");
		Assert.Equal(1, Driver.Pref(ShowOfflineAd));
		// Restart reloads with the stored flag, so the banner appears at width 320 and opens the
		// more-games link.
		Assert.Contains("OpenURL " + Constants.MoreGamesLink, Driver.Restart("menu", "wait 2\npress Banner"));
		Assert.Equal(320f, Driver.Find<UIButton>("Banner").width);
		Driver.Type("send OfflineAd Disable");
		Assert.Equal(0, Driver.Pref(ShowOfflineAd));
		// NoAds overrides the stored banner flag.
		Driver.Start("menu", "wait 2", (ShowOfflineAd, 1), (NoAds, 1));
		Assert.Null(GameObject.Find("Banner"));
	}

	[Fact]
	public void OneMusicLivesAcrossMenuAndStore()
	{
		Driver.Start("menu", "wait 2\npress StoreButton\nwait 2");
		Assert.Equal("store", Application.loadedLevelName);
		// Count searches every loaded object, including ones kept across loads, so exactly one
		// music object means it was not duplicated.
		Assert.Equal(1, Driver.Count<BG_Music>());
		var music = GameObject.Find("BG_Music");
		Application.LoadLevel("menu");
		Driver.Type("wait 2");
		Assert.Equal(1, Driver.Count<BG_Music>());
		Assert.Same(music, GameObject.Find("BG_Music"));
		Application.LoadLevel("game");
		Driver.Type("wait 2");
		// The same music object must survive the return to the menu, and none is left once the
		// game loads.
		Assert.Equal(0, Driver.Count<BG_Music>());
	}
}
