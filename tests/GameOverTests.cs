/*
 * Brings the goat to death by letting it climb, clearing the elements so it falls, and then checks
 * what follows: the retry prompt while extra lives remain, the game over panel, the saved
 * counters, the score table kept as JSON in player preferences, and the ad and dialog lines the
 * program prints. Preferences are seeded through Driver.Start or Driver.Fresh before the scene
 * loads, read back with Driver.Pref, or decoded with the JSON class.
 */
using System.Collections;
using System.Linq;
using Procurios.Public;
using UnityEngine;
using Xunit;
using static PlayerPrefsKeys;

public class GameOverTests
{
	static Goat Goat { get { return Manager.Goat; } }

	/// <summary>Climbs a while, then the platforms go and the goat falls below the screen.</summary>
	static void Fall(params (PlayerPrefsKeys, int)[] prefs)
	{
		// Three hundred frames of climbing come before Clear; Until's default of 600 frames is
		// then the limit for the goat to die.
		Driver.Start("game", "wait 300", prefs);
		Driver.Clear();
		Assert.True(Driver.Until(() => Goat.IsDead));
	}

	static bool GameOverShows() { return GameObject.Find("GameOver(Clone)") != null; }

	[Fact]
	public void DeathWithExtraLivesAsksToRetryAndTheEagleBringsTheGoatBack()
	{
		Fall((ExtraLives, 2));
		Manager.ResetBannerOffset();
		float camera = Camera.mainCamera.transform.position.y;
		Assert.True(Driver.Until(() => GameObject.Find("RetriesLabel") != null));
		Assert.True(Camera.mainCamera.transform.position.y < camera);
		Assert.Equal("2", Driver.Find<SpriteText>("RetriesLabel").Text);
		// The prompt holds time at zero; pressing RetryYes restores it and spends one life, so 2
		// becomes 1.
		Assert.Equal(0f, Time.timeScale);
		Driver.Type("press RetryYes");
		Assert.Equal(1, Driver.Pref(ExtraLives));
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Goat.IsDead);
		Assert.True(Driver.Until(() => Goat.isAttached, 120));
		Driver.Type("wait 1");
		// Two decimal places: once the eagle has the goat, the camera sits BannerOffset below it.
		Assert.Equal(Goat.Y - Manager.BannerOffset, Camera.mainCamera.transform.position.y, 2);
		// The carried goat is parented to the eagle, so its parent's tag names the carrier.
		Assert.Equal("Eagle", Goat.transform.parent.tag);
		Assert.True(Driver.Until(() => !Goat.isAttached, 600));
		Assert.False(GameOverShows());
	}

	[Theory]
	[InlineData(0, "")]
	[InlineData(2, "press RetryNo")]
	[InlineData(2, "back")]
	public void DeathLeadsToGameOver(int lives, string answer)
	{
		Fall((ExtraLives, lives));
		// With no lives the condition holds at once, and the empty answer types nothing.
		Assert.True(Driver.Until(() => lives == 0 || GameObject.Find("RetriesLabel") != null));
		Driver.Type(answer);
		Assert.True(Driver.Until(GameOverShows));
		Assert.Equal(lives, Driver.Pref(ExtraLives));
		Assert.Equal(1, Driver.Pref(DiedTimes));
		Assert.Equal(1, Driver.Pref(SessionDiedTimes));
		// No rating dialog on a first death; the fifth death is the one that prints it.
		Assert.DoesNotContain("Congratulations", Driver.Printed);
		Driver.Type("wait 1");
		// The fullscreen ad line appears a frame after the panel, while the more-games link opens
		// only on its button.
		Assert.Contains("ad: fullscreen", Driver.Printed);
		Assert.DoesNotContain("ad: link opened", Driver.Printed);
		Driver.Type("press MoreGames");
		Assert.Contains("ad: link opened", Driver.Printed);
	}

	[Fact]
	public void GameOverShowsTheScoresAndRetryKeepsTheNamedScore()
	{
		Fall();
		Assert.True(Driver.Until(GameOverShows));
		int score = Driver.Find<Score>("Score").MyScore;
		var gameOver = GameObject.Find("GameOver(Clone)").transform;
		Assert.Equal(score.ToString(), gameOver.Find("ScoreLabel").GetComponent<SpriteText>().Text);
		Assert.Equal(score.ToString(), gameOver.Find("HighScore").GetComponent<SpriteText>().Text);
		Assert.Equal("Goat", gameOver.Find("NameTextField").GetComponent<UITextField>().Text);
		// The name field shows Goat by default; Ann is typed after two frames and must be kept
		// both in the table and as the player name.
		Driver.Type("wait 2\ntype NameTextField Ann\npress RetryButton");
		// A goat at Y 25 marks the fresh start of the reloaded game.
		Assert.True(Driver.Until(() => Application.loadedLevelName == "game" && Goat.Y == 25, 60));
		var table = (Hashtable)JSON.JsonDecode(PlayerPrefs.GetString(Scores.ToString()));
		var best = (Hashtable)((ArrayList)table["Normal"])[0];
		Assert.Equal("Ann", best["Name"]);
		// JSON numbers decode as double, hence the cast through double to int.
		Assert.Equal(score, (int)(double)best["Score"]);
		Assert.Equal("Ann", PlayerPrefs.GetString(PlayerName.ToString()));
	}

	[Fact]
	public void SecondGameOverShowsTheBestScoreKept()
	{
		// DiedTimes 1 makes this the second game over; Host.Load is called directly because the
		// score strings must be stored before the scene loads.
		Driver.Fresh((DiedTimes, 1));
		PlayerPrefs.SetString(Scores.ToString(), "{\"Normal\":[{\"Name\":\"Bo\",\"Score\":99999}]}");
		PlayerPrefs.SetString(PlayerName.ToString(), "Bo");
		Host.Load("game");
		Driver.Type("wait 300");
		Driver.Clear();
		Assert.True(Driver.Until(GameOverShows));
		var gameOver = GameObject.Find("GameOver(Clone)").transform;
		Assert.Equal("99999", gameOver.Find("HighScore").GetComponent<SpriteText>().Text);
		Assert.Equal("Bo", gameOver.Find("NameTextField").GetComponent<UITextField>().Text);
		Driver.Type("wait 2\npress MenuButton");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.Equal(2, Driver.Pref(DiedTimes));
		var scores = ((ArrayList)((Hashtable)JSON.JsonDecode(PlayerPrefs.GetString(Scores.ToString())))["Normal"]).Cast<Hashtable>();
		// The new, lower score is appended under the kept name Bo, after the 99999 entry.
		Assert.Equal(new[] { "Bo", "Bo" }, scores.Select(s => (string)s["Name"]));
	}

	[Fact]
	public void ScoreTableKeepsTheTenBestInOrder()
	{
		Driver.Fresh();
		// Ten entries P1 to P10 with scores 1100 - i*100, so 1000 down to 100; any score from 101
		// to 999 pushes P10 out.
		var ten = string.Join(",", Enumerable.Range(1, 10).Select(i => "{\"Name\":\"P" + i + "\",\"Score\":" + (1100 - i * 100) + "}"));
		PlayerPrefs.SetString(Scores.ToString(), "{\"Normal\":[" + ten + "]}");
		Host.Load("game");
		Driver.Type("wait 300");
		Driver.Clear();
		Assert.True(Driver.Until(GameOverShows));
		int score = Driver.Find<Score>("Score").MyScore;
		Assert.InRange(score, 101, 999);
		Driver.Type("wait 2\ntype NameTextField Me\npress MenuButton");
		var scores = ((ArrayList)((Hashtable)JSON.JsonDecode(PlayerPrefs.GetString(Scores.ToString())))["Normal"]).Cast<Hashtable>().ToList();
		Assert.Equal(10, scores.Count);
		var values = scores.Select(s => (int)(double)s["Score"]).ToList();
		// Order is checked by comparing the list with a descending sort of the same values.
		Assert.Equal(values.OrderByDescending(v => v), values);
		Assert.Contains(scores, s => (string)s["Name"] == "Me");
		Assert.DoesNotContain(scores, s => (string)s["Name"] == "P10");
	}

	[Fact]
	public void FifthDeathAsksForARatingAndYesIsRecorded()
	{
		// Four earlier deaths make this the fifth; the YES callback sent to AlertDialogPlugin must
		// set Rated.
		Driver.Start("game", "wait 300", (DiedTimes, 4));
		Driver.Clear();
		Assert.True(Driver.Until(GameOverShows));
		Assert.Equal(5, Driver.Pref(DiedTimes));
		Assert.Contains("dialog: Congratulations!!!", Driver.Printed);
		Driver.Type("send AlertDialogPlugin OnClick YES");
		Assert.Equal(1, Driver.Pref(Rated));
	}
}
