/*
 * Stand-in for the game engine's services (UnityEngine): time, input, screen, camera, scenes,
 * saved preferences, resources, log, immediate GUI, colliders and audio, written from what the
 * scripts in src/ call. What the host sets (input, screen, typed GUI presses) comes from Host.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { None, Escape }

	public static class Time
	{
		public const float Step = 1f / 60f;
		public static float timeScale = 1;
		public static float deltaTime { get { return Step * timeScale; } }
		public static float time { get; internal set; }
	}

	public static class Input
	{
		public static Vector3 acceleration { get; internal set; }
		public static bool anyKeyDown { get; internal set; }
		internal static KeyCode keyDown;

		public static bool GetKeyDown(KeyCode key) { return keyDown == key; }
	}

	public static class Screen
	{
		public static int width = 320;
		public static int height = 480;
		public static int sleepTimeout;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }

		/// <summary>The project's src/ folder, which holds the scripts and their Resources.</summary>
		public static string dataPath
		{
			get
			{
				var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
				while (dir != null && !File.Exists(Path.Combine(dir.FullName, "src", "Assembly-CSharp.csproj")))
					dir = dir.Parent;
				return Path.Combine(dir == null ? "." : dir.FullName, "src");
			}
		}

		public static void LoadLevel(string name) { Host.pendingLevel = name; }

		public static void LoadLevelAsync(string name) { Host.pendingLevel = name; }

		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }

		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			Host.QuitRequested = true;
		}
	}

	/// <summary>Kept in a file (Host.PrefsFile), written on Save.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null) {
					values = new Dictionary<string, string>();
					if (File.Exists(Host.PrefsFile))
						foreach (var line in File.ReadAllLines(Host.PrefsFile).Where(l => l.Contains('=')))
							values[line.Substring(0, line.IndexOf('='))] = Uri.UnescapeDataString(line.Substring(line.IndexOf('=') + 1));
				}
				return values;
			}
		}

		internal static void Reload() { values = null; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return HasKey(key) && int.TryParse(Values[key], out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }

		public static string GetString(string key) { return HasKey(key) ? Values[key] : ""; }

		public static void SetString(string key, string value) { Values[key] = value; }

		public static void Save()
		{
			File.WriteAllLines(Host.PrefsFile, Values.Select(kv => kv.Key + "=" + Uri.EscapeDataString(kv.Value)));
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
	}

	public static class Resources
	{
		/// <summary>A TextAsset for each file in Resources/path under the data path.</summary>
		public static Object[] LoadAll(string path)
		{
			var dir = Path.Combine(Application.dataPath, "Resources", path);
			if (!Directory.Exists(dir))
				return new Object[0];
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => (Object)new TextAsset { name = Path.GetFileNameWithoutExtension(f), bytes = File.ReadAllBytes(f) })
				.ToArray();
		}

		/// <summary>The scene's components of the type, inactive ones too.</summary>
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return Host.Objects.SelectMany(go => go.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 240;

		public static Camera mainCamera
		{
			get
			{
				var go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		/// <summary>An orthographic camera's: screen pixels to world units around the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float halfHeight = orthographicSize, halfWidth = orthographicSize * Screen.width / Screen.height;
			var c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * halfWidth, c.y + (p.y / Screen.height * 2 - 1) * halfHeight, p.z);
		}
	}

	public static class GUI
	{
		/// <summary>True in the frame in which the host pressed the button with this label.</summary>
		public static bool Button(Rect position, string text) { return Host.pressedLabel == text; }
	}

	public class GUIText : Behaviour { }

	public class Renderer : Component
	{
		/// <summary>Whether the object's position is within the main camera's view.</summary>
		public bool isVisible
		{
			get
			{
				var cam = Camera.mainCamera;
				var min = cam.ScreenToWorldPoint(Vector3.zero);
				var max = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
				var p = transform.position;
				return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				var s = transform.localScale;
				return new Bounds(transform.position + center, new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), size.z * Math.Abs(s.z)));
			}
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	/// <summary>Plays for its clip's length of game time, a looping one until Stop.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		float left;

		public bool isPlaying { get { return left > 0; } }

		public void Play() { left = clip == null ? 0 : loop ? float.MaxValue : clip.length; }

		public void Stop() { left = 0; }

		void Update()
		{
			if (left > 0 && !loop)
				left -= Time.deltaTime;
		}
	}
}
