/*
 * Checks how the goat meets each climbing element by starting the game scene and placing one
 * element through Driver.Place at an offset from the goat. Most tests first clear the laid-out
 * elements and wait until the goat is falling, so an element placed below is landed on from above.
 * Others let the goat climb for a while and put the element above it or on it. Assertions read the
 * goat's speed and flags, the element's current animation, and objects spawned by name.
 */
using UnityEngine;
using Xunit;

/// <summary>The elements met while climbing, laid out next to the goat as the level loader does.</summary>
public class ElementTests
{
	static Goat Goat { get { return Manager.Goat; } }

	/// <summary>A game whose goat has left the ground and is falling.</summary>
	static void Falling()
	{
		// One frame lets the scene start before Clear, which also raises the ignore height so
		// nothing new is laid out under the goat.
		Driver.Start("game", "wait 1");
		Driver.Clear();
		// A speed below -50 means the goat is well into its fall, so an element placed under it is
		// met from above.
		Assert.True(Driver.Until(() => Goat.ySpeed < -50));
	}

	/// <summary>
	/// Each row gives the range the upward speed must land in after the bounce: the net spring
	/// gives the most, the tree spring less, and a solid platform or cloud the least.
	/// </summary>
	[Theory]
	[InlineData("Platform_Solid", 200, 300)]
	[InlineData("TreeSpring", 300, 400)]
	[InlineData("NetSpring", 450, 560)]
	[InlineData("Cloud", 200, 300)]
	public void LandingBouncesByTheElement(string element, float least, float most)
	{
		Falling();
		var go = Driver.Place(element, 0, -30);
		// The first positive ySpeed within thirty frames is the bounce off the element.
		Assert.True(Driver.Until(() => Goat.ySpeed > 0, 30));
		Assert.InRange(Goat.ySpeed, least, most);
		if (element == "Cloud")
			Assert.Equal("explode", go.GetComponent<PackedSprite>().GetCurAnim().name);
	}

	[Fact]
	public void BreakablePlatformBreaksAndFalls()
	{
		Falling();
		var platform = Driver.Place("Breakable_Platform", 0, -30);
		float y = platform.transform.position.y;
		// The ?. keeps the condition false while no animation is playing, instead of throwing.
		Assert.True(Driver.Until(() => platform.GetComponent<PackedSprite>().GetCurAnim()?.name == "break", 30));
		Driver.Type("wait 10");
		Assert.True(Goat.ySpeed < 0);
		Assert.True(platform.transform.position.y < y);
	}

	[Fact]
	public void MovablePlatformMovesAndTurnsAtTheEdge()
	{
		Driver.Start("game", "wait 2");
		var platform = Driver.Place("Movable_Platform", 100, 300);
		// Direction is set after Place, so the platform starts moving right; an x lower than the
		// sample taken after thirty frames shows it turned.
		platform.GetComponent<MovableEntity>().sideType = SideType.Right;
		Driver.Type("wait 30");
		float x = platform.transform.position.x;
		Assert.True(x > 100);
		Assert.True(Driver.Until(() => platform.transform.position.x < x, 120));
	}

	[Fact]
	public void VultureFromBelowKillsTheGoatUnlessShielded()
	{
		Driver.Start("game", "wait 45");
		Driver.Place("Vulture", 0, 60);
		Assert.True(Driver.Until(() => Goat.IsDead, 60));
		// Starting again resets the engine, so the shielded half runs on a fresh game; the shield
		// is taken by placing its icon on the goat.
		Driver.Start("game", "wait 45");
		Driver.Place("Shield_Icon", 0, 0);
		Driver.Type("wait 2");
		Assert.True(Goat.IsShield);
		Driver.Place("Vulture", 0, 60);
		Driver.Type("wait 60");
		Assert.False(Goat.IsDead);
	}

	[Theory]
	[InlineData("Vulture", "die", "VultureFeathers")]
	[InlineData("Spider", "bump", "SpiderBlood")]
	public void EnemyLandedOnFromAboveDies(string enemy, string anim, string burst)
	{
		Falling();
		// Placed 40 below the falling goat, so the goat lands on the enemy from above and must
		// survive it.
		var go = Driver.Place(enemy, 0, -40);
		Assert.True(Driver.Until(() => Goat.ySpeed > 0, 30));
		Assert.False(Goat.IsDead);
		Assert.Equal(anim, go.GetComponent<PackedSprite>().GetCurAnim().name);
		Assert.NotNull(GameObject.Find(burst));
		float y = go.transform.position.y;
		Driver.Type("wait 30");
		Assert.True(go.transform.position.y < y);
	}

	[Theory]
	[InlineData("Spider")]
	[InlineData("Cactus")]
	public void SpiderFromBelowAndCactusKill(string enemy)
	{
		Driver.Start("game", "wait 45");
		Driver.Clear();
		Driver.Place(enemy, 0, 60);
		Assert.True(Driver.Until(() => Goat.IsDead, 60));
	}

	[Fact]
	public void CoinCountsOnTheHudAndVanishesAfterItsAnimation()
	{
		Driver.Start("game", "wait 40");
		var coin = Driver.Place("Coin", 0, 0);
		Driver.Type("wait 2");
		Assert.Equal("bling", coin.GetComponent<PackedSprite>().GetCurAnim().name);
		Assert.True(coin.GetComponent<AudioSource>().isPlaying);
		Assert.True(Driver.Find<Score>("Score").TotalCoins() >= 1);
		Assert.True(Driver.Until(() => !coin.activeSelf, 60));
		// Finding the inactive coin in the loader's buffer under its name shows it was put back in
		// the pool for reuse.
		Assert.Contains(coin, Manager.LevelLoader.buffer["Coin"]);
	}

	[Fact]
	public void ShieldGuardsForItsTimeBlinkingThenEnds()
	{
		Driver.Start("game", "wait 40");
		Driver.Place("Shield_Icon", 0, 0);
		Driver.Type("wait 2");
		Assert.True(Goat.IsShield);
		Assert.NotNull(GameObject.Find("Shield_IconBox"));
		var shield = GameObject.Find("Shield(Clone)").transform;
		Driver.Type("wait 200");
		// After 200 frames the shield is near its end; its z jumping to -1000 is the blink being
		// looked for.
		bool blinked = Driver.Until(() => shield.position.z == -1000, 60);
		Assert.True(blinked);
		Assert.True(Driver.Until(() => !Goat.IsShield, 100));
	}

	[Theory]
	[InlineData("Rocket", "rocket_goat_fly", "RocketBox")]
	[InlineData("EagleRocket", "eagle_goat_fly", "EagleBox")]
	public void RocketAndEagleCarryTheGoatUpThenLetGo(string carrier, string anim, string burst)
	{
		Driver.Start("game", "wait 40");
		float start = Goat.Y;
		Driver.Place(carrier, 0, 0);
		Driver.Type("wait 2");
		Assert.True(Goat.isAttached);
		Assert.Equal(anim, Goat.GetComponent<PackedSprite>().GetCurAnim().name);
		Assert.NotNull(GameObject.Find(burst));
		// Carrying may last up to 400 frames, and the goat must then be more than 450 above where
		// it started.
		Assert.True(Driver.Until(() => !Goat.isAttached, 400));
		Assert.True(Goat.Y > start + 450);
	}

	[Fact]
	public void DashKillsTheLockedTargetThenJumps()
	{
		Falling();
		var vulture = Driver.Place("Vulture", 0, 60);
		Driver.Type("wait 1");
		var target = GameObject.Find("DashTarget(Clone)");
		Assert.NotNull(target);
		// The dash target is expected 25 above the vulture; precision 0 compares the values after
		// rounding.
		Assert.Equal(vulture.transform.position.y + 25, target.transform.position.y, 0);
		Driver.Type("tap");
		Assert.True(Goat.isDash);
		Assert.True(Driver.Until(() => vulture.GetComponent<PackedSprite>().GetCurAnim().name == "die", 30));
		Assert.False(Goat.IsDead);
		Assert.True(Driver.Until(() => Goat.ySpeed > 200, 30));
	}
}
