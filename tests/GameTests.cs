/*
 * Plays the real menu and game scenes and checks a run from the Play button through the climb:
 * which blocks are loaded for each level, how tilt steers and wraps the goat, how the cannon
 * fires, and how the score, camera, background, tutorials and HUD follow the goat. One test steps
 * the level progression directly, without a scene. Saved preferences such as cannon counts and a
 * seeded score table set up the case each test needs.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static PlayerPrefsKeys;

public class GameTests
{
	static Goat Goat { get { return Manager.Goat; } }

	[Fact]
	public void PlayLoadsTheBlocksThenTheGameWithTheCannonGoat()
	{
		// Twenty-five frames pass the delay before Play responds; one cannon in use makes the
		// loading screen's goat show the cannon animation.
		Driver.Start("menu", "wait 25", (Cannons, 1), (UseCannons, 1));
		Driver.Find<UIButton>("PlayButton").Press();
		var sleeping = GameObject.Find("Loading(Clone)").transform.Find("GoatSleep").GetComponent<PackedSprite>();
		Assert.True(Driver.Until(() => Application.loadedLevelName == "game", 60));
		Assert.Equal("cannon", sleeping.GetCurAnim().name);
		Assert.True(Manager.CanInitialize);
		Assert.Equal(new[] { "01a", "01b" }, Manager.Levels[1].Select(b => b.Name).OrderBy(n => n));
		Assert.Contains(Manager.Levels[3], b => b.Name.Length == 4);
		Assert.Empty(Manager.Levels[0]);
	}

	[Fact]
	public void GoatClimbsTheShippedBlocksAndLeftPlatformsArePooled()
	{
		Driver.Start("game", "wait 1");
		var first = GameObject.Find("Platform_Solid");
		float firstY = first.transform.position.y;
		Driver.Type("wait 900");
		Assert.False(Goat.IsDead);
		Assert.True(Goat.Y > 600);
		// The first platform counts as recycled if it moved up or was taken back into the loader's
		// pool.
		Assert.True(first.transform.position.y > firstY || Manager.LevelLoader.buffer["Platform_Solid"].Contains(first));
		var ahead = Object.FindSceneObjectsOfType(typeof(GameObject)).Cast<GameObject>()
			.Where(o => o.name == "Platform_Solid" && o.transform.position.y > Goat.Y);
		Assert.NotEmpty(ahead);
	}

	[Fact]
	public void TiltSteersAndTheScreenEdgesWrap()
	{
		Driver.Start("game", "wait 60\ntilt 0.8");
		float maxX = 0;
		// Tracks the furthest x reached to the right; falling more than 100 below it means the
		// goat crossed the edge and came in on the other side.
		bool wrapped = Driver.Until(() => {
			float x = Goat.transform.position.x;
			maxX = Mathf.Max(maxX, x);
			return x < maxX - 100;
		}, 300);
		Assert.True(maxX > 100);
		Assert.True(wrapped);
		// A fresh run steering left: in ten frames after settling, the goat must move 40 to 50 to
		// the left.
		Driver.Start("game", "wait 60\ntilt -0.8\nwait 15");
		float x = Goat.transform.position.x;
		Driver.Type("wait 10");
		Assert.InRange(x - Goat.transform.position.x, 40, 50);
	}

	[Fact]
	public void LevelProgressionClimbsThroughTheLevels()
	{
		var progression = new PercentageLevelsProgression();
		// Each step calls MoveNext and then reads Current through the non-generic IEnumerator,
		// giving twelve levels in order.
		var levels = Enumerable.Range(0, 12).Select(_ => { progression.MoveNext(); return ((System.Collections.IEnumerator)progression).Current; }).Cast<int>().ToList();
		// The first six steps stay on levels 1 and 2, and later steps widen to 2–3 and then to
		// 2–4.
		Assert.Equal(new[] { 1, 1, 1, 2, 2, 2 }, levels.Take(6));
		Assert.All(levels.Skip(6).Take(5), l => Assert.InRange(l, 2, 3));
		Assert.All(levels.Skip(11), l => Assert.InRange(l, 2, 4));
	}

	[Fact]
	public void ItemsUnderTheIgnoreHeightAreDropped()
	{
		Driver.Start("game", "wait 1");
		// An ignore height of 5000 drops everything laid out below it, so no platform above 600
		// appears and the goat stays under 700.
		Manager.LevelLoader.SetIgnoreHeight(5000, 0, false);
		Driver.Type("wait 600");
		var laid = Object.FindSceneObjectsOfType(typeof(GameObject)).Cast<GameObject>()
			.Where(o => o.name == "Platform_Solid" && o.transform.position.y > 600);
		Assert.Empty(laid);
		Assert.True(Goat.Y < 700);
	}

	[Fact]
	public void CannonFiresTheGoatAndSpendsOneCannon()
	{
		Driver.Start("game", "wait 99", (Cannons, 2), (UseCannons, 1));
		// Before firing the goat sits at z -100; firing spends one cannon, so 2 becomes 1.
		Assert.Equal(-100f, Goat.transform.position.z);
		Assert.True(Driver.Until(() => Goat.JumpingByCannon, 30));
		Assert.Equal(1, Driver.Pref(Cannons));
		Driver.Type("wait 60");
		Assert.True(Goat.Y > 1000);
		Assert.True(Driver.Until(() => GameObject.Find("Cannon") == null, 120));
	}

	[Fact]
	public void WithoutCannonsTheCannonIsRemoved()
	{
		// The cannon is removed both when none are left and when their use is turned off.
		Driver.Start("game", "wait 2", (Cannons, 0), (UseCannons, 1));
		Assert.Null(GameObject.Find("Cannon"));
		Driver.Start("game", "wait 2", (Cannons, 3), (UseCannons, 0));
		Assert.Null(GameObject.Find("Cannon"));
	}

	[Fact]
	public void ScoreCameraAndBackgroundFollowTheClimb()
	{
		Driver.Start("game", "wait 600");
		var score = Driver.Find<Score>("Score");
		Assert.True(score.MyScore > 300, "score " + score.MyScore);
		Assert.InRange(int.Parse(Driver.Find<SpriteText>("ScoreLabel").Text), score.MyScore - 60, score.MyScore);
		var camera = Camera.mainCamera.transform.position.y;
		// The camera may lag up to 10 below the goat's height minus the banner offset.
		Assert.True(camera >= Goat.Y - Manager.BannerOffset - 10, "camera " + camera + " goat " + Goat.Y);
		Assert.Equal(camera, GameObject.Find("BackgroundCamera").transform.position.y);
		Assert.Null(GameObject.Find("BackgroundCamera_04"));
		Assert.Null(GameObject.Find("Tutorial_Tilt_device"));
		Assert.NotNull(GameObject.Find("ArrowGoHighTutorial"));
		// After 1000 points the GoHigh tutorial must be gone within a few frames.
		Assert.True(Driver.Until(() => score.MyScore >= 1000, 1200));
		Driver.Type("wait 4");
		Assert.Null(GameObject.Find("GoHighTutorial"));
	}

	[Fact]
	public void ProgressStarCelebratesANewHighScore()
	{
		Driver.Fresh();
		PlayerPrefs.SetString(Scores.ToString(), "{\"Normal\":[{\"Name\":\"Ann\",\"Score\":150}]}");
		Driver.Type("");
		// The scene is loaded directly, after the score table with a best of 150 has been stored.
		UnityEngine.Host.Load("game");
		Driver.Type("wait 30");
		var star = GameObject.Find("ProgStar").transform;
		Assert.Equal("150", Driver.Find<SpriteText>("HighScoreLabel").Text);
		float low = star.position.y;
		// Passing 150 pauses the game while the star rises, then the label shows, time resumes and
		// the star goes.
		Assert.True(Driver.Until(() => Time.timeScale == 0, 600));
		Assert.True(star.position.y > low);
		Assert.True(Driver.Until(() => GameObject.Find("NewHighScoreLabel") != null, 60));
		Assert.True(Driver.Until(() => Time.timeScale == 1 && GameObject.Find("ProgStar") == null, 300));
	}

	[Fact]
	public void HudCoinFadesAfterFiveSeconds()
	{
		Driver.Start("game", "wait 40");
		Manager.LevelLoader.SetIgnoreHeight(5000, 0, false);
		// Laid-out coins are hidden and further layout stopped, so the HUD counts only the placed
		// coin.
		foreach (GameObject coin in Object.FindSceneObjectsOfType(typeof(GameObject)))
			if (coin.name == "Coin")
				coin.SetActive(false);
		Driver.Place("Coin", 0, 0);
		Driver.Type("wait 2");
		Assert.NotNull(GameObject.Find("HUDCoin"));
		Assert.Equal("1", Driver.Find<SpriteText>("CoinsLabel").Text);
		// The HUD coin is still there after 292 frames and gone by 312, the window the test's name
		// calls five seconds.
		Driver.Type("wait 290");
		Assert.NotNull(GameObject.Find("HUDCoin"));
		Driver.Type("wait 20");
		Assert.Null(GameObject.Find("HUDCoin"));
		Assert.Null(GameObject.Find("CoinsLabel"));
	}
}
