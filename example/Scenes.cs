/*
 * The scenes, made in code: each holds the objects, tags, children, components and prefabs that
 * its scripts look up or are handed, in the order in which they start. Art is blank: sprites
 * have sizes and animation names only, sounds are silent clips of a length.
 */
using System;
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		// Each registration stores a body that runs when the host loads that scene name.
		Host.Register("splash", () => {
			Camera();
			Obj("Splash").Add<Splash>();
		});
		Host.Register("credits", () => {
			Camera();
			// This adds the same tagged ad caller that AdCaller adds.
			Obj("RevMob", tag: "RevMob").Add<CallRevMob>();
			var credits = Obj("Credits").Add<Credits>();
			var list = Obj("CreditsSlider").Add<UIScrollList>();
			list.gameObject.Add<CreditsSlider>();
			foreach (var text in new[] { "Game design", "Programming", "Art", "Music", "Thanks" })
				list.AddItem(Label(text, 0, 0, null, text).gameObject);
			Button("Back", credits, "Back", -120, -220);
			Button("MoreGames", credits, "MoreGames", 120, -220);
		});
		// The other scenes register after splash and credits.
		RegisterMenu();
		RegisterStore();
		RegisterGame();
		RegisterLevels();
	}

	static GameObject Obj(string name, float x = 0, float y = 0, GameObject parent = null, string tag = null)
	{
		var go = new GameObject(name);
		// The parent is set before the position, so x and y are relative to the parent; with no
		// parent they are world coordinates.
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		// A null tag leaves the object's default tag.
		if (tag != null)
			go.tag = tag;
		return go;
	}

	static T Add<T>(this GameObject go, Action<T> set = null) where T : Component
	{
		// set runs on the component right after it is added, before the caller gets it back.
		var c = go.AddComponent<T>();
		if (set != null)
			set(c);
		return c;
	}

	static Camera Camera(float y = 0)
	{
		// The camera is named "Main Camera" and tagged MainCamera.
		return Obj("Main Camera", 0, y, tag: "MainCamera").Add<Camera>();
	}

	static SpriteText Label(string name, float x, float y, GameObject parent, string text = "")
	{
		return Obj(name, x, y, parent).Add<SpriteText>(t => t.Text = text);
	}

	static T Control<T>(string name, MonoBehaviour script, string method, float x, float y, GameObject parent = null) where T : AutoSpriteControlBase
	{
		// Every control is 60 by 30; a null script or an empty method means a press invokes
		// nothing.
		return Obj(name, x, y, parent).Add<T>(b => {
			b.scriptWithMethodToInvoke = script;
			b.methodToInvoke = method;
			b.width = 60;
			b.height = 30;
		});
	}

	static UIButton Button(string name, MonoBehaviour script, string method, float x, float y, GameObject parent = null)
	{
		return Control<UIButton>(name, script, method, x, y, parent);
	}

	static AudioClip Clip(string name, float length = 0.3f) { return new AudioClip(name, length); }

	static AudioSource Sound(GameObject go, float length = 0.3f)
	{
		// A length of 0 or less gives a source without a clip; otherwise the clip is named after
		// the object.
		return go.Add<AudioSource>(a => a.clip = length > 0 ? Clip(go.name, length) : null);
	}
}
