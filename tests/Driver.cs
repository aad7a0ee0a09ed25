using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene of the example as the program does and types commands into it.</summary>
public static class Driver
{
	static Driver() { Scenes.Register(); }

	/// <summary>Empties the engine and starts with these saved preferences, in a file of the tests' own.</summary>
	public static void Fresh(params (PlayerPrefsKeys key, int value)[] prefs)
	{
		Printed = "";
		Host.Reset();
		if (Host.PrefsFile.Contains("tests-playerprefs-"))
			File.Delete(Host.PrefsFile);
		Host.PrefsFile = Path.Combine(Path.GetTempPath(), "tests-playerprefs-" + Guid.NewGuid().ToString("N"));
		foreach (var p in prefs)
			PlayerPrefs.SetInt(p.key.ToString(), p.value);
	}

	public static string Start(string scene, string commands = "", params (PlayerPrefsKeys key, int value)[] prefs)
	{
		Fresh(prefs);
		return Capture(() => Host.Load(scene)) + Type(commands);
	}

	/// <summary>Starts the program again on the same saved preferences.</summary>
	public static string Restart(string scene, string commands = "")
	{
		Host.Reset();
		Host.PrefsFile = Host.PrefsFile;
		return Capture(() => Host.Load(scene)) + Type(commands);
	}

	public static int Count<T>() where T : Component { return Resources.FindObjectsOfTypeAll(typeof(T)).Length; }

	/// <summary>Runs the commands, one a line, and gives what the program printed.</summary>
	public static string Type(string commands)
	{
		return Capture(() => {
			foreach (var line in commands.Split('\n'))
				if (!Commands.Execute(line))
					break;
		});
	}

	/// <summary>All that the program printed since the start.</summary>
	public static string Printed { get; private set; }

	static string Capture(Action action)
	{
		var output = new StringWriter();
		var old = Console.Out;
		Console.SetOut(output);
		try {
			action();
		}
		finally {
			Console.SetOut(old);
		}
		Printed += output.ToString();
		return output.ToString();
	}

	/// <summary>Runs frames until the condition holds; false when it did not within the frames.</summary>
	public static bool Until(Func<bool> condition, int frames = 600)
	{
		for (int i = 0; i < frames; i++) {
			if (condition())
				return true;
			Type("wait 1");
		}
		return condition();
	}

	/// <summary>A new object of the scene, at a place.</summary>
	public static GameObject New(string name, float x, float y)
	{
		var go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>Takes the laid-out elements away and drops those to come, leaving the goat and the ground.</summary>
	public static void Clear()
	{
		Manager.LevelLoader.SetIgnoreHeight(100000, 0, false);
		foreach (GameObject go in UnityEngine.Object.FindSceneObjectsOfType(typeof(GameObject)))
			if (go.GetComponent<OutOfBoundsDestroyable>() != null && go.tag != "Ground")
				go.SetActive(false);
	}

	/// <summary>Lays an element out in the running game as LevelLoader does, relative to the goat.</summary>
	public static GameObject Place(string name, float dx, float dy)
	{
		var go = Manager.LevelLoader.Create(name);
		go.SetActive(true);
		go.transform.position = new Vector3(Manager.Goat.transform.position.x + dx, Manager.Goat.Y + dy, 0);
		go.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
		return go;
	}

	public static int Pref(PlayerPrefsKeys key) { return PlayerPrefs.GetInt(key.ToString()); }

	public static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }
}
