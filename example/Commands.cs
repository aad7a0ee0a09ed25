/*
 * The typed commands of the host: the touch screen, the tilt sensor, the keys and the native
 * plug-ins' messages. Execute answers false once the program is to end.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class Commands
{
	public static bool Execute(string line)
	{
		// Only the first space splits the line, so "type NameTextField Some Name" gives the
		// command type and the rest "NameTextField Some Name", and a typed text can hold spaces.
		var words = line.Trim().Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1] : "";
		// The first word of the rest is looked up as an object name for every command. Only type
		// and send use the result, so for "wait 30" the lookup of an object named 30 changes
		// nothing.
		var target = GameObject.Find(rest.Split(' ')[0]);
		if ((words[0] == "type" || words[0] == "send") && target == null) {
			Console.WriteLine("no object " + rest.Split(' ')[0]);
			return true;
		}
		switch (words[0]) {
		case "wait":
			// The quit flag is checked before each frame, so the wait ends as soon as the flag is
			// set; "wait 60" otherwise runs 60 frames, and 0 runs none.
			for (int i = int.Parse(rest); i > 0 && !Host.QuitRequested; i--)
				Host.Step();
			break;
		case "tilt":
			Host.Tilt(float.Parse(rest, CultureInfo.InvariantCulture));
			break;
		case "tap":
			Host.Step(tap: true);
			break;
		case "back":
			Host.Step(KeyCode.Escape);
			break;
		case "press":
			Press(rest);
			break;
		case "type":
			var typed = rest.Split(new[] { ' ' }, 2);
			// The words after the object name become the field's whole text; with none the field
			// is emptied.
			target.GetComponent<UITextField>().Text = typed.Length > 1 ? typed[1] : "";
			break;
		case "send":
			var parts = rest.Split(new[] { ' ' }, 3);
			// In "send Obj Method arg", everything after the method name reaches the method as one
			// string, or null when there is nothing after it.
			target.SendMessage(parts[1], parts.Length > 2 ? parts[2] : null);
			break;
		case "pause":
			Host.Broadcast("OnApplicationPause", true);
			break;
		case "resume":
			Host.Broadcast("OnApplicationPause", false);
			break;
		case "show":
			Show();
			break;
		case "quit":
			Host.QuitRequested = true;
			break;
		case "":
			break;
		default:
			Console.WriteLine("unknown command: " + line);
			break;
		}
		// This runs after the quit command and after any command during which the flag was set, so
		// the quit broadcast and the prefs save come before false is returned.
		if (Host.QuitRequested) {
			Host.Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}
		return !Host.QuitRequested;
	}

	/// <summary>Taps the control on the named object, or else the GUI button with that label.</summary>
	static void Press(string name)
	{
		// A control found by this name is pressed and then given one frame. Any other name, or an
		// object with no control, goes to the host as the label of a GUI button tapped during a
		// frame.
		var go = GameObject.Find(name);
		var control = go == null ? null : go.GetComponent<AutoSpriteControlBase>();
		if (control != null) {
			control.Press();
			Host.Step();
		}
		else
			Host.Step(guiLabel: name);
	}

	/// <summary>One line per active object that shows something, with its label text.</summary>
	public static void Show()
	{
		var camera = Camera.mainCamera;
		// The header line gives the scene, the frame count and, only when a main camera exists,
		// its position.
		Console.WriteLine("-- " + Application.loadedLevelName + ", frame " + Host.Frame + (camera != null ? ", camera " + camera.transform.position : ""));
		foreach (GameObject go in UnityEngine.Object.FindSceneObjectsOfType(typeof(GameObject))) {
			var sprite = go.GetComponent<SpriteBase>();
			var label = go.GetComponent<SpriteText>();
			var field = go.GetComponent<UITextField>();
			var toggle = go.GetComponent<UIStateToggleBtn>();
			var list = go.GetComponent<UIScrollList>();
			// Text fields, toggles and buttons pass this test through their sprite, because every
			// AutoSpriteControlBase is a SpriteBase.
			if ((sprite == null || sprite.hidden) && label == null && list == null)
				continue;
			// Each listed animation shows as name:frame, for example "boom:3".
			var anim = sprite == null ? null : sprite.GetCurAnim();
			Console.WriteLine(go.name + " " + go.transform.position
				+ (anim != null ? " anim " + anim.name + ":" + anim.GetCurPosition() : "")
				+ (toggle != null ? " state " + toggle.StateNum : "")
				+ (list != null ? " scrolled " + list.ScrollPosition.ToString("0.000") : "")
				+ (label != null ? " \"" + label.Text + "\"" : "")
				+ (field != null ? " \"" + field.Text + "\"" : ""));
		}
	}
}
