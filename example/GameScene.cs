/*
 * The game scene: the climbing goat, the camera and the background layers, the HUD with the pause
 * menu and the retry prompt, the cannon, and the level loader with its prefabs (the elements that
 * the level blocks name, their bursts and the game-over screen).
 */
using System;
using UnityEngine;

public static partial class Scenes
{
	static void RegisterGame()
	{
		// The body runs each time the host loads "game". Objects are made in this order, which is
		// the order their scripts start.
		Host.Register("game", () => {
			// Loading a scene takes the engine a while: the level blocks are read by then.
			Manager.Initialize();
			// BackThread, when set, is a thread started by Initialize, and Join blocks until it
			// ends; with no thread nothing is waited for.
			var reading = Manager.BackThread;
			if (reading != null)
				reading.Join();
			// The camera stands at y 200, and Camera() tags it MainCamera.
			Camera(200).gameObject.Add<CameraFollowGoat>();
			Obj("Manager").Add<Manager>();
			// The ground is tagged Ground and is a solid 400 by 20 box with a sprite of the same
			// size.
			var ground = Obj("Ground", tag: "Ground");
			ground.Add<BoxCollider>(c => c.size = new Vector3(400, 20, 10));
			ground.Add<PackedSprite>(s => { s.width = 400; s.height = 20; });
			ground.Add<OutOfBoundsDestroyable>();
			// GroundScoreReference is a bare marker at height 250.
			Obj("GroundScoreReference", 0, 250);
			Goat();
			Obj("Score").Add<Score>();
			Hud();
			Obj("GameOverCamera");
			Backgrounds();
			Obj("FadeInBackground").Add<PackedSprite>(s => { s.width = 320; s.height = 480; });
			Cannon();
			Loader();
			AdCaller();
			Obj("AlertDialogPlugin").Add<RatingDialog>();
			Music();
		});
	}

	static void Goat()
	{
		// The goat is tagged Player, with a solid 30 by 30 box collider and a rigidbody.
		var goat = Obj("Goat", tag: "Player");
		goat.Add<PackedSprite>(s => { s.width = 30; s.height = 30; });
		goat.Add<BoxCollider>(c => c.size = new Vector3(30, 30, 10));
		goat.Add<Rigidbody>();
		Sound(goat);
		goat.Add<AccelerometerController>();
		goat.Add<Goat>(g => {
			// Passing a null trigger gives the shield a sprite but no collider; its "shield on"
			// clip is 5 s long.
			g.shieldPrefab = Prefab("Shield", null, 40, 40, null);
			g.shieldPrefab.Add<Shield>(s => { s.fx_on = Clip("shield on", 5); s.fx_off = Clip("shield off"); });
			g.shieldTime = 5;
			g.fx_expressions = Clips("expression", 2);
			// Twelve clips, named step 1 to step 12.
			g.fx_shep_audio = Clips("step", 12);
			g.fx_die = Clip("die", 1);
			g.fx_dash = Clips("dash", 2);
			g.fx_dash_hit = Clips("dash hit", 2);
			g.fx_revive = Clip("revive");
		});
	}

	/// <summary>The HUD camera and what shows on it: score, coins, pause menu, retry prompt, progress star, tutorials.</summary>
	static void Hud()
	{
		// The HUD root stands at x 1000, away from the play area around x 0; every HUD object
		// below is placed relative to it.
		var hud = Obj("HUD_Camera", 1000, 0);
		Label("ScoreLabel", 0, 0, hud);
		Label("CoinsLabel", 100, 230, hud);
		Obj("HUDCoin", 80, 230, hud).Add<HUDCoin>().gameObject.Add<PackedSprite>(s => s.width = s.height = 16);
		// Retry gets an AudioSource without a clip, because Sound with length 0 sets no clip.
		var retry = Obj("Retry", 160, 0, hud).Add<Retry>(r => r.fx_retry_appears = Clip("retry"));
		Sound(retry.gameObject, 0);
		Label("RetriesLabel", 0, 20, retry.gameObject).gameObject.SetActive(false);
		// Positions are relative to Retry at (160, 0), so RetryYes sits at (100, -30) from the HUD
		// root. The label and both buttons start inactive.
		Button("RetryYes", retry, "YesRetry", -60, -30, retry.gameObject).gameObject.SetActive(false);
		Button("RetryNo", retry, "NoRetry", 60, -30, retry.gameObject).gameObject.SetActive(false);
		Obj("PauseBackground", 0, 0, hud).Add<PackedSprite>(s => { s.width = 320; s.height = 480; });
		Label("PausedLabel", 0, 150, hud, "Paused");
		var paused = Obj("Paused", 0, 0, hud).Add<Paused>();
		var menu = Obj("Menu", 0, 0, hud);
		// Both menu buttons invoke methods on the Paused script.
		Button("PauseMenuButton", paused, "GoToMenu", 0, 40, menu);
		Button("ExtraLivesButton", paused, "WantExtraLifes", 0, -20, menu);
		// This toggle has no script or method, so a press only flips its state.
		Control<UIStateToggleBtn>("SoundButton", null, "", 0, -80, hud);
		var life = Obj("ItemLife", -40, 80, hud).Add<PackedSprite>(s => s.width = s.height = 20).gameObject;
		Label("ItemLifeLabel", 30, 0, life);
		var key = Obj("ItemKey", 40, 80, hud).Add<PackedSprite>(s => s.width = s.height = 20).gameObject;
		Label("ItemKeyLabel", 30, 0, key);
		// The pause toggle invokes nothing itself; it carries the PauseButton script.
		Control<UIStateToggleBtn>("PauseButton", null, "", 0, 0, hud).gameObject.Add<PauseButton>();
		Obj("ProgBar", -150, 0, hud).Add<PackedSprite>(s => { s.width = 6; s.height = 300; });
		var star = Obj("ProgStar", -140, 0, hud).Add<PackedSprite>(s => s.width = s.height = 16).gameObject;
		Sound(star, 0.5f);
		star.Add<ProgStar>();
		Label("HighScoreLabel", -140, 220, hud);
		Obj("NewHighScoreEffects", 0, 0, hud).Add<PackedSprite>(s => s.width = s.height = 200);
		Label("NewHighScoreLabel", 0, 0, hud, "New high score!");
		// The two tutorials get score limits of 1000 and 200.
		var tutorial = Obj("GoHighTutorial", 0, 0, hud).Add<GoHighTutorial>(t => t.scoreLimit = 1000).gameObject;
		Obj("ArrowGoHighTutorial", 0, 0, tutorial).Add<PackedSprite>(s => s.width = s.height = 20);
		Label("TextGoHighTutorial", 0, 0, tutorial, "Go high!");
		Obj("Tutorial_Tilt_device", 0, 0, hud).Add<TutorialController>(t => t.scoreLimit = 200)
			.gameObject.Add<PackedSprite>(s => s.width = s.height = 40);
		// The HUD's purchase dialog hangs under DialogCamera and is set to the yes/no kind.
		Dialog(Obj("DialogCamera", 0, 0, hud)).Dialog = PurchaseDialog.DialogTypeEnum.YESNO;
	}

	static void Backgrounds()
	{
		// There are four layers, at x -300, -600, -900 and -1200. Each lambda stores the layer's
		// sprite prefab in that script's background field.
		Layer<Background>("BackgroundCamera", -300, (l, b) => l.background = b);
		Layer<BackgroundUpper>("BackgroundUpperCamera", -600, (l, b) => l.background = b);
		Layer<Background_03>("BackgroundCamera_03", -900, (l, b) => l.background = b);
		Layer<Background_04>("BackgroundCamera_04", -1200, (l, b) => l.background = b);
	}

	/// <summary>A background camera whose script lays out copies of a background sprite of four animations.</summary>
	static void Layer<T>(string name, float x, Action<T, GameObject> set) where T : Component
	{
		// The layer camera stands at (x, 200), with a SpriteManager as its child.
		var camera = Obj(name, x, 200);
		Obj("BackgroundSpriteManager", 0, 0, camera).Add<SpriteManager>();
		// The prefab is named after the camera, for example BackgroundCameraSprite. It is 320 by
		// 480 with no collider.
		var sprite = Prefab(name + "Sprite", null, 320, 480, null);
		// Each of the four animations is one looping frame at 10 fps.
		sprite.GetComponent<PackedSprite>().animations = new[] {
			new UVAnimation("a"), new UVAnimation("b"), new UVAnimation("c"), new UVAnimation("d")
		};
		// The new script and the prefab go to set, so the caller chooses which field takes the
		// prefab.
		camera.Add<T>(l => set(l, sprite));
	}

	static void Cannon()
	{
		var cannon = Obj("Cannon", 0, 30);
		cannon.Add<PackedSprite>(s => {
			s.width = 40;
			s.height = 40;
			// This is 4 frames at 10 fps without a loop. In the stub sprite, after 0.4 s the frame
			// number reaches 4, so it stays on frame 3 and the completion delegate is called.
			s.animations = new[] { new UVAnimation("boom", 4, 10, false) };
		});
		// The cannon's sound clip is 1 s long.
		Sound(cannon, 1);
		cannon.Add<Cannon>();
		// FirePoint sits 30 above the cannon's centre.
		Obj("FirePoint", 0, 30, cannon);
		Obj("WickFire", -20, 0, cannon).Add<PackedSprite>(s => s.width = s.height = 8);
	}

	static void Loader()
	{
		// The dash target is made before the loader and is handed over as it stands.
		var dash = Prefab("DashTarget", null, 30, 30, null);
		dash.Add<DashTarget>();
		Obj("LevelLoader").Add<LevelLoader>(l => {
			// With trigger false the box collider is solid; the platform plays "platform 1" or
			// "platform 2".
			l.platformSolid = Element<Platform>("Platform_Solid", "Platform", 60, 10, false, p => p.fx_sound = Clips("platform", 2));
			l.movablePlatform = Element<Movable_Platform>("Movable_Platform", "Platform", 60, 10, false, m => {
				m.fx_back = Clip("back");
				m.fx_foward = Clip("forward", 1);
				m.fx_click = Clip("click", 0.1f);
			});
			// The movable platform also carries a Platform script, with an empty clip array.
			l.movablePlatform.Add<Platform>(p => p.fx_sound = new AudioClip[0]);
			l.treeSpring = Element<TreeSpring>("TreeSpring", "TreeSpring", 50, 20, false, null);
			// NetSpring's script is OutOfBoundsDestroyable itself, so Element adds nothing more to
			// it.
			l.netSpring = Element<OutOfBoundsDestroyable>("NetSpring", "NetSpring", 60, 10, false, null);
			// The two rockets differ in tag and in the name of the burst they name.
			l.rocket = Rocket("Rocket", "Rocket", "RocketBox");
			l.eagleRocket = Rocket("EagleRocket", "Eagle", "EagleBox");
			// The shield icon, coin and cactus have no tag and trigger colliders.
			l.shieldIcon = Element<Shield_Icon>("Shield_Icon", null, 20, 20, true, null);
			l.breakablePlatform = Element<BreakablePlatform>("Breakable_Platform", "BreakablePlatform", 60, 10, false, b => b.fx_break = Clips("break", 2));
			l.vulture = Element<Vulture>("Vulture", "Vulture", 40, 30, false, v => v.fx_die = Clips("vulture", 1));
			l.vulture.Add<MovableEntity>(m => m.doHorizontalFlip = true);
			l.vulture.Add<TargetLock>(t => t.positionAdjust = new Vector3(0, 25, 0));
			l.cloud = Element<Cloud>("Cloud", "Platform", 60, 20, false, c => c.fx_sound = Clips("cloud", 2));
			// Bursts of four pieces; the vulture feathers have five.
			l.rocketBox = Burst("RocketBox", 4);
			l.eagleBox = Burst("EagleBox", 4);
			l.shieldIconBox = Burst("Shield_IconBox", 4);
			l.vultureFeathers = Burst("VultureFeathers", 5);
			l.dashTargetPrefab = dash;
			l.spiderPrefab = Element<Spider>("Spider", "Spider", 30, 30, false, s => s.fx_die = Clips("spider", 1));
			l.spiderPrefab.Add<MovableEntity>(m => m.sideType = SideType.Down);
			l.spiderPrefab.Add<TargetLock>(t => t.positionAdjust = new Vector3(0, 25, 0));
			l.spiderBloodPrefab = Burst("SpiderBlood", 4);
			l.treeSpringLeaves = Burst("TreeSpringLeaves", 4);
			l.coin = Element<Coin>("Coin", null, 16, 16, true, c => c.fx_coins = Clips("coin", 3));
			// This replaces the coin's animations with "bling", 6 frames at 20 fps without a loop.
			l.coin.GetComponent<PackedSprite>().animations = new[] { new UVAnimation("bling", 6, 20, false) };
			l.cactus = Element<Cactus>("Cactus", null, 20, 30, true, null);
			// The game-over prefab built here is the same as the one the store scene builds for
			// its Back.
			l.gameOverPrefab = GameOverPrefab();
		});
	}

	static AudioClip[] Clips(string name, int count)
	{
		// Names count from 1, so Clips("coin", 3) gives coin 1, coin 2 and coin 3, each 0.3 s
		// long; a count of 0 gives an empty array.
		var clips = new AudioClip[count];
		for (int i = 0; i < count; i++)
			clips[i] = Clip(name + " " + (i + 1));
		return clips;
	}

	/// <summary>A template outside the scene, with a blank sprite of the size, and a box collider unless trigger is null.</summary>
	static GameObject Prefab(string name, string tag, float width, float height, bool? trigger)
	{
		var go = Obj(name, tag: tag);
		go.Add<PackedSprite>(s => { s.width = width; s.height = height; });
		if (trigger != null)
			go.Add<BoxCollider>(c => { c.size = new Vector3(width, height, 10); c.isTrigger = trigger.Value; });
		// Length 0 adds an AudioSource without a clip, so the scripts find a source to play
		// through.
		Sound(go, 0);
		// What Host.Prefab returns is given back, not go itself.
		return Host.Prefab(go);
	}

	/// <summary>An element that the level blocks name: its script, a sound, and pooled when out of view.</summary>
	static GameObject Element<T>(string name, string tag, float width, float height, bool trigger, Action<T> set) where T : Component
	{
		var go = Prefab(name, tag, width, height, trigger);
		// A T already on the object is reused; otherwise one is added, and set then configures
		// that one.
		var script = go.GetComponent<T>() ?? go.Add<T>();
		if (set != null)
			set(script);
		// This check means an element has exactly one OutOfBoundsDestroyable, even when T is that
		// type, as for NetSpring.
		if (go.GetComponent<OutOfBoundsDestroyable>() == null)
			go.Add<OutOfBoundsDestroyable>();
		return go;
	}

	static GameObject Rocket(string name, string tag, string box)
	{
		// Rockets are 30 by 40 triggers. boxName holds the burst's name, RocketBox or EagleBox,
		// and the flying clip is 3 s long.
		var go = Element<Rocket>(name, tag, 30, 40, true, r => { r.boxName = box; r.fx_flying = Clip("flying", 3); });
		go.Add<AccelerometerController>();
		// AttachPoint sits 10 above the rocket's centre.
		Obj("AttachPoint", 0, 10, go);
		return Host.Prefab(go);
	}

	/// <summary>A burst: pieces Piece_01… that BoxExplode throws about.</summary>
	static GameObject Burst(string name, int pieces)
	{
		// A burst is tagged ExplodeBox, is 1 by 1 and has no collider.
		var go = Prefab(name, "ExplodeBox", 1, 1, null);
		go.Add<BoxExplode>(b => b.fx_onHit = Clip("hit"));
		// i counts from 1, so four pieces are Piece_01 to Piece_04, each an 8 by 8 sprite at the
		// burst's centre.
		for (int i = 1; i <= pieces; i++)
			Obj("Piece_0" + i, 0, 0, go).Add<PackedSprite>(s => s.width = s.height = 8);
		return Host.Prefab(go);
	}

	static GameObject GameOverPrefab()
	{
		var root = Obj("GameOver");
		// Each call makes a fresh loading prefab for this game over.
		var gameOver = root.Add<GameOver>(g => g.loadingPrefab = LoadingPrefab().gameObject);
		Obj("GUI_SpriteManager", 0, 0, root).Add<SpriteManager>();
		Obj("Background", 0, 0, root).Add<PackedSprite>(s => { s.width = 320; s.height = 480; });
		// The three buttons invoke Retry, Menu and MoreGames on the GameOver script.
		Button("RetryButton", gameOver, "Retry", -60, -150, root);
		Button("MenuButton", gameOver, "Menu", 60, -150, root);
		Button("MoreGames", gameOver, "MoreGames", 0, -200, root);
		// The name field is 200 by 30; the type command can fill it.
		Obj("NameTextField", 0, 0, root).Add<UITextField>(t => { t.width = 200; t.height = 30; });
		Label("ScoreLabel", 0, 80, root);
		Label("HighScore", 0, 40, root);
		return Host.Prefab(root);
	}
}
