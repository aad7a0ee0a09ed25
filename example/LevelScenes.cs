/*
 * The level-design scenes, one per level block, named as the block: the Ground, the level tool
 * (CreateLevelButton), a goat, a RestartLevel trigger under the ground, and the elements named as
 * LevelLoader's mapper names them, placed by height above the ground. `press Create Level` writes
 * src/Resources/SerializadedLevels/<scene>.bytes. A name of four characters is a bonus block.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Each letter in a block gives the name of the placed object, the same names that Loader gives
	/// its prefabs, for example P as Platform_Solid.
	/// </summary>
	static readonly Dictionary<string, string> Elements = new Dictionary<string, string> {
		{ "P", "Platform_Solid" }, { "M", "Movable_Platform" }, { "T", "TreeSpring" }, { "N", "NetSpring" },
		{ "R", "Rocket" }, { "E", "EagleRocket" }, { "S", "Shield_Icon" }, { "B", "Breakable_Platform" },
		{ "V", "Vulture" }, { "C", "Cloud" }, { "X", "Spider" }, { "O", "Coin" }, { "K", "Cactus" },
	};

	/// <summary>Each element: letter, x, height above the ground, and for a mover its side (L, R, U, D) and speed.</summary>
	static readonly string[] Blocks = {
		"01a: P 0 60, O 0 95, P 10 120, P -10 180, O 0 215, P 0 240, T 0 300, P 10 360, P -10 420, O 0 450, P 0 480",
		"01b: P 0 60, P -10 120, O 0 150, P 10 180, P 0 240, O 0 270, P -10 300, T 0 360, P 0 420, P 10 480",
		"02a: P 0 60, P 0 120, M 100 150 L 40, P -10 180, N 0 240, O 0 300, O 0 360, P 10 420, P 0 480, P -10 540",
		"02b: P 0 60, B 100 90, P 10 120, P -10 180, M 0 240 R 40, P 0 250, O 0 280, P 0 300, B -100 330, P 0 360, P 10 420",
		"03a: P 0 60, C 0 120, P 0 180, O 0 210, B 0 240, P 0 260, S 0 300, P -10 320, P 10 380, C 0 440, P 0 500",
		"03b: P 0 60, P 10 120, S 0 150, P -10 180, C 0 240, P 0 300, O 0 330, P 0 360, B 0 420, P 0 440, P 0 480",
		"03bn: P 0 60, N 0 120, O 0 200, O 0 240, O 0 280, O 0 320, O 0 360, O 0 400, P 0 420, P 0 480",
		"04a: P 0 60, P 0 120, R 0 160, P 0 180, O 0 300, P 0 480, P 0 540, P 0 600, P 0 660, P 0 720",
		"04b: P 0 60, O 0 90, P 0 120, P 10 180, E 0 220, P 0 240, P 0 500, P 0 560, P 0 620, P 0 680, P 0 740",
		"05a: P 0 60, P 0 120, V 110 150 R 30, P -10 180, P 10 240, O 0 270, P 0 300, V -110 330 L 30, P 0 360, P 0 420",
		"05b: P 0 60, S 0 100, P 0 120, V 100 160 R 20, P 0 180, T 0 240, P 0 300, P 0 360, O 0 390, P 0 420",
		"06a: P 0 60, P 0 120, X 110 150 D 20, P 0 180, P -110 200, K -110 225, P 0 240, P 0 300, O 0 330, P 0 360",
		"06b: P 0 60, E 0 100, P 0 120, P 0 360, X -110 380 U 20, P 0 420, P 0 480, P 0 540, K 110 560, P 0 600",
		"07a: P 0 60, M 0 120 U 30, P 0 200, P 0 260, C 0 320, P 0 380, B 100 400, P 0 440, V 110 470 R 20, P 0 500",
		"07b: P 0 60, P 0 120, M 0 180 D 30, P 0 260, N 0 320, O 0 400, P 0 560, P 0 620, P 0 680",
		"08a: P 0 60, V -110 90 L 20, P 0 120, P 0 180, X 110 210 D 20, P 0 240, R 0 280, P 0 300, P 0 720, P 0 780",
		"08b: P 0 60, P 0 120, C 0 180, P 0 240, K 110 260, P 110 240, T 0 300, P 0 360, P 0 420, P 0 480",
		"09a: P 0 60, B 0 120, P 0 140, P 0 200, S 0 230, P 0 260, V 110 300 R 30, P 0 320, M 0 380 R 50, P 0 390, P 0 440",
		"09b: P 0 60, P 0 120, X -110 160 U 30, P 0 180, C 0 240, P 0 300, E 0 330, P 0 360, P 0 620, P 0 680, P 0 740",
		"10a: P 0 60, V 110 100 R 30, P 0 120, N 0 180, P 0 240, O 0 260, P 0 300, X -110 330 U 20, P 0 360, P 0 420",
		"10b: P 0 60, P 0 120, B 0 180, P 0 200, M 0 260 L 50, P 0 270, K -110 290, P -110 270, P 0 330, P 0 390",
	};

	/// <summary>
	/// The ground is centred at -210 and is 20 high, so its top is at -200. An element at height 60
	/// therefore stands at y -140.
	/// </summary>
	const float DesignGroundY = -200;

	static void RegisterLevels()
	{
		// Each block becomes a scene named by the text before the colon, for example "01a".
		foreach (var spec in Blocks) {
			var parts = spec.Split(':');
			var name = parts[0];
			// name is declared inside the loop, so each registered scene keeps its own block name.
			Host.Register(name, () => {
				Camera();
				Obj("Ground", 0, DesignGroundY - 10, tag: "Ground").Add<BoxCollider>(c => c.size = new Vector3(400, 20, 10));
				Obj("CreateLevelButton").Add<CreateLevelButton>();
				// The Restart trigger lies 100 below the ground top, at y -300, and restarts this
				// same block.
				Obj("Restart", 0, DesignGroundY - 100).Add<RestartLevel>(r => r.level = name)
					.gameObject.Add<BoxCollider>(c => { c.size = new Vector3(400, 20, 10); c.isTrigger = true; });
				// The goat's centre is at -185, so its 30-high box rests on the ground top at
				// -200.
				var goat = Obj("Goat", 0, DesignGroundY + 15);
				goat.Add<BoxCollider>(c => c.size = new Vector3(30, 30, 10));
				goat.Add<Rigidbody>();
				// An element such as "M 100 150 L 40" splits into five words: letter, x, height,
				// side and speed.
				foreach (var element in parts[1].Split(','))
					DesignElement(element.Trim().Split(' '));
			});
		}
	}

	static void DesignElement(string[] e)
	{
		// The letter must be a key of Elements, or the lookup throws. "P 10 120" places
		// Platform_Solid at (10, -80).
		var go = Obj(Elements[e[0]], Number(e[1]), DesignGroundY + Number(e[2]));
		// Every design element shows as a 30 by 30 sprite.
		go.Add<PackedSprite>(s => s.width = s.height = 30);
		// Only elements with a side and speed become movers, with a silent AudioSource.
		if (e.Length > 3) {
			Sound(go, 0);
			var mover = e[0] == "M" ? go.Add<Movable_Platform>() : go.Add<MovableEntity>();
			// Any side other than L, R or U is taken as Down.
			mover.sideType = e[3] == "L" ? SideType.Left : e[3] == "R" ? SideType.Right : e[3] == "U" ? SideType.Up : SideType.Down;
			mover.speed = Number(e[4]);
			// Only vultures flip horizontally.
			mover.doHorizontalFlip = e[0] == "V";
		}
	}

	/// <summary>
	/// Parsing uses the invariant culture, so "0.5" reads the same whatever the system locale.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
