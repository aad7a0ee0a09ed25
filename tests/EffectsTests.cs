/*
 * Builds a throwaway scene named effects for each test. Scene registers a builder with Host that
 * adds a tagged main camera and then runs the test's own placement, and Driver.Start loads it on
 * fresh preferences. Each test keeps the component it placed, types frames of waiting, and checks
 * how that object moved, turned, paused or was removed.
 */
using UnityEngine;
using Xunit;

/// <summary>The small effects, placed in a scene of the tests' own making.</summary>
public class EffectsTests
{
	/// <summary>
	/// Receives the die message from the projectile's hit and only records it, so the kill can be
	/// checked without real enemy code.
	/// </summary>
	class Target : MonoBehaviour
	{
		public bool died;

		void die() { died = true; }
	}

	static T Place<T>(string name, float x, float y) where T : Component
	{
		return Driver.New(name, x, y).AddComponent<T>();
	}

	static void Scene(System.Action build)
	{
		Host.Register("effects", () => {
			Place<Camera>("Main Camera", 0, 0).tag = "MainCamera";
			// The builder runs only when Driver.Start loads the scene, so the variables the
			// lambdas assign are set once Scene returns.
			build();
		});
		Driver.Start("effects");
	}

	[Fact]
	public void HelmTumblesAndFalls()
	{
		Helm helm = null;
		Scene(() => helm = Place<Helm>("Helm", 0, 100));
		Driver.Type("wait 60");
		Assert.True(helm.transform.position.y < 0);
		Assert.NotEqual(0f, helm.transform.angle);
	}

	[Fact]
	public void SmokeDriftsTurnsAndGrows()
	{
		Smoke smoke = null;
		Scene(() => smoke = Place<Smoke>("Smoke", 0, 0));
		Driver.Type("wait 30");
		Assert.NotEqual(0f, smoke.transform.position.x);
		Assert.NotEqual(0f, smoke.transform.angle);
		Assert.True(smoke.transform.localScale.x > 2);
	}

	[Fact]
	public void SpriteAnimPausesWhileTimeStandsStill()
	{
		PackedSprite sprite = null;
		Scene(() => {
			sprite = Place<PackedSprite>("Sprite", 0, 0);
			sprite.gameObject.AddComponent<SpriteAnimPause>();
		});
		// timeScale is global and is set back to 1 within the test; the assembly attribute in
		// Driver keeps tests from running in parallel.
		Time.timeScale = 0;
		Driver.Type("wait 2");
		Assert.True(sprite.paused);
		Time.timeScale = 1;
		Driver.Type("wait 2");
		Assert.False(sprite.paused);
	}

	[Fact]
	public void BlockBackgroundSumsItsChildrensHeights()
	{
		BlockBackground block = null;
		Scene(() => {
			block = Place<BlockBackground>("Block", 0, 0);
			foreach (var h in new[] { 100f, 50f }) {
				var child = Place<PackedSprite>("Part", 0, 0);
				child.height = h;
				child.transform.parent = block.transform;
			}
		});
		Driver.Type("wait 1");
		Assert.Equal(150f, block.height);
		Assert.Equal(2, block.childCount);
	}

	[Fact]
	public void ProjectileFliesUpAndKillsWhatItHits()
	{
		Projectile shot = null;
		Target target = null;
		Scene(() => {
			shot = Place<Projectile>("Projectile", 0, 0);
			shot.speed = 200;
			shot.gameObject.AddComponent<BoxCollider>();
			shot.gameObject.AddComponent<Rigidbody>();
			shot.gameObject.AddComponent<Renderer>();
			target = Place<Target>("Target", 0, 100);
			target.gameObject.AddComponent<BoxCollider>().size = new Vector3(20, 20, 20);
		});
		Driver.Type("wait 10");
		// Until move is sent the shot stays at y 0; the target sits 100 above it and must be hit
		// within the next forty frames.
		Assert.Equal(0f, shot.transform.position.y);
		shot.gameObject.SendMessage("move");
		Driver.Type("wait 40");
		Assert.True(target.died);
		// A destroyed Unity object compares equal to null, so this shows the shot removed itself
		// after the hit.
		Assert.True(shot == null);
	}

	[Fact]
	public void ProjectileGoesWhenOffScreen()
	{
		Projectile shot = null;
		Scene(() => {
			// No collider here: the shot starts at y 200 and must leave the view on its own, after
			// more than five frames but within twenty-five.
			shot = Place<Projectile>("Projectile", 0, 200);
			shot.speed = 200;
			shot.gameObject.AddComponent<Renderer>();
		});
		shot.gameObject.SendMessage("move");
		Driver.Type("wait 5");
		Assert.True(shot != null);
		Driver.Type("wait 20");
		Assert.True(shot == null);
	}
}
