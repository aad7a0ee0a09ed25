/*
 * Stand-in for the sprite and GUI plug-in: sprites with named animations that advance with game
 * time (the art is blank), text labels and the controls (buttons, toggles, scroll lists, text
 * fields), written from what the scripts in src/ call. Press is the host's tap on a control.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Linq;
using UnityEngine;

[assembly: InternalsVisibleTo("Tests")]

public delegate void SpriteAnimCompleteDelegate(SpriteBase sprite);

public delegate void EZValueChangedDelegate(IUIObject obj);

public interface IUIObject { }

public class UVAnimation
{
	public string name;
	public int frames = 1;
	public float fps = 10;
	public bool loop = true;
	internal int position;

	public UVAnimation(string name, int frames = 1, float fps = 10, bool loop = true)
	{
		this.name = name;
		this.frames = frames;
		this.fps = fps;
		this.loop = loop;
	}

	public int GetCurPosition() { return position; }
}

public class SpriteManager : MonoBehaviour
{
	public List<SpriteRoot> sprites = new List<SpriteRoot>();

	public void AddSprite(SpriteRoot sprite) { sprites.Add(sprite); }
}

public class SpriteRoot : MonoBehaviour
{
	public float width, height;
	public SpriteManager manager;
	public bool Managed;
	public int drawLayer;
	public Color color = Color.white;
	public bool hidden;

	/// <summary>
	/// SetColor only stores the colour here, while the library's sprite also tints its mesh.
	/// </summary>
	public void SetColor(Color c) { color = c; }

	/// <summary>
	/// Hide only sets the flag that Show reads here, while the library's sprite also stops drawing
	/// its mesh.
	/// </summary>
	public void Hide(bool hide) { hidden = hide; }
}

public class SpriteBase : SpriteRoot
{
	/// <summary>The sprite's animations; one asked for by a name not here plays as a still frame.</summary>
	public UVAnimation[] animations = new UVAnimation[0];
	UVAnimation current;
	float elapsed;
	internal bool paused;
	bool completed;
	SpriteAnimCompleteDelegate animCompleteDelegate;

	public void PlayAnim(string name)
	{
		var anim = animations.FirstOrDefault(a => a.name == name);
		if (anim == null) {
			anim = new UVAnimation(name);
			animations = animations.Concat(new[] { anim }).ToArray();
		}
		Play(anim);
	}

	public void PlayAnim(int index)
	{
		if (index >= 0 && index < animations.Length)
			Play(animations[index]);
	}

	void Play(UVAnimation anim)
	{
		current = new UVAnimation(anim.name, anim.frames, anim.fps, anim.loop);
		elapsed = 0;
		completed = false;
		paused = false;
	}

	public UVAnimation GetCurAnim() { return current; }

	public void PauseAnim() { paused = true; }

	public void UnpauseAnim() { paused = false; }

	public void SetAnimCompleteDelegate(SpriteAnimCompleteDelegate del) { animCompleteDelegate = del; }

	public void SetCurFrame(int frame)
	{
		if (current == null)
			PlayAnim(0);
		if (current != null)
			current.position = frame;
	}

	void Update()
	{
		if (current == null || paused || completed || current.fps <= 0)
			return;
		elapsed += Time.deltaTime;
		int frame = (int)(elapsed * current.fps);
		if (current.loop)
			current.position = frame % current.frames;
		else if (frame < current.frames)
			current.position = frame;
		else {
			current.position = current.frames - 1;
			completed = true;
			if (animCompleteDelegate != null)
				animCompleteDelegate(this);
		}
	}
}

public class PackedSprite : SpriteBase { }

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public float characterSize = 10;

	public string Text { get { return text; } set { text = value ?? ""; } }

	/// <summary>The top-left corner of the text, centred on the object.</summary>
	public Vector3 TopLeft { get { return new Vector3(-text.Length * characterSize / 4, characterSize / 2, 0); } }

	public void SetCharacterSize(float size) { characterSize = size; }
}

public class AutoSpriteControlBase : SpriteBase, IUIObject
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";

	protected void InvokeMethod()
	{
		if (scriptWithMethodToInvoke != null && methodToInvoke != "")
			scriptWithMethodToInvoke.Invoke(methodToInvoke, 0);
	}

	/// <summary>The host's tap on the control.</summary>
	public virtual void Press() { InvokeMethod(); }
}

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }

	public CONTROL_STATE controlState;

	public void SetControlState(CONTROL_STATE state) { controlState = state; }

	public override void Press()
	{
		if (controlState != CONTROL_STATE.DISABLED)
			InvokeMethod();
	}
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
	public string[] states = { "On", "Off" };
	public int StateNum { get; private set; }
	EZValueChangedDelegate valueChanged;

	public void SetValueChangedDelegate(EZValueChangedDelegate del) { valueChanged = del; }

	public void SetToggleState(int state)
	{
		StateNum = state % states.Length;
		if (valueChanged != null)
			valueChanged(this);
	}

	public void ToggleState() { SetToggleState(StateNum + 1); }

	public override void Press()
	{
		ToggleState();
		InvokeMethod();
	}
}

public class UIListItem : AutoSpriteControlBase { }

public class UITextField : AutoSpriteControlBase
{
	public string text = "";

	public string Text { get { return text; } set { text = value ?? ""; } }
}

public class UIScrollList : MonoBehaviour
{
	public Vector2 viewableArea;
	public List<GameObject> items = new List<GameObject>();

	/// <summary>Where the list stands, from 0 (top) to 1 (end).</summary>
	public float ScrollPosition { get; private set; }

	public void ScrollListTo(float position) { ScrollPosition = Mathf.Clamp01(position); }

	/// <summary>
	/// AddItem only appends and parents the item here, while the library's scroll list also lays
	/// its items out along the list.
	/// </summary>
	public void AddItem(GameObject item)
	{
		items.Add(item);
		item.transform.parent = transform;
	}
}
