/*
 * Stand-in for the game engine's object model (UnityEngine): objects, game objects, components,
 * behaviours and transforms, written from what the scripts in src/ call. Game objects live in the
 * scene that Host holds; prefabs are templates outside it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Models objects, game objects, components and transforms over the scene that Host holds. A
	/// destroyed object compares equal to null. Creating a GameObject registers it with Host, and
	/// adding components or activating an object asks Host to awaken it.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public int GetInstanceID() { return id; }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }

		public override int GetHashCode() { return id; }

		/// <summary>
		/// The rotation is ignored here. Unity applies it to the copy.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Host.Instantiate(original, position);
		}

		public static void Destroy(Object obj) { Host.Destroy(obj); }

		public static void DestroyObject(Object obj) { Host.Destroy(obj); }

		public static void DontDestroyOnLoad(Object obj)
		{
			var go = obj as GameObject ?? ((Component)obj).gameObject;
			go.keep = true;
		}

		public static Object[] FindSceneObjectsOfType(Type type)
		{
			return Host.Objects.Where(go => go.activeInHierarchy)
				.SelectMany(go => type == typeof(GameObject) ? new Object[] { go } : go.components.Where(type.IsInstanceOfType).ToArray())
				.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab, keep, active = true;

		public GameObject(string name)
		{
			this.name = name;
			tag = "Untagged";
			transform = AddComponent<Transform>();
			Host.Add(this);
		}

		public Transform transform { get; private set; }
		public string tag { get; set; }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			active = value;
			if (value)
				Host.Awaken(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Host.Awaken(this);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var c in components.ToArray())
				received |= Host.Call(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
		}

		public static GameObject Find(string name)
		{
			return Host.Objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Host.Objects.FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Collider collider { get { return gameObject.collider; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Renderer renderer { get { return gameObject.renderer; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>
		/// The method runs at once here and time is ignored. Unity calls it after time seconds.
		/// </summary>
		public void Invoke(string methodName, float time) { Host.Call(this, methodName, null); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		internal float angle;

		/// <summary>
		/// World position here is only the parent's position plus localPosition. Unity also applies
		/// the parent's rotation and scale.
		/// </summary>
		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				var world = position;
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
				position = world;
			}
		}

		/// <summary>
		/// Only a direct child's exact name matches here. Unity also accepts paths such as "a/b".
		/// </summary>
		public Transform Find(string name) { return children.FirstOrDefault(t => t.name == name && !t.destroyed); }

		public Transform FindChild(string name) { return Find(name); }

		public Transform GetChild(int index) { return children[index]; }

		public int GetChildCount() { return children.Count; }

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public void Translate(Vector3 translation) { position += translation; }

		/// <summary>
		/// Only rotation in the x-y plane is modelled here, turning by the sign of axis.z. Unity
		/// rotates about any axis.
		/// </summary>
		public void RotateAround(Vector3 point, Vector3 axis, float degrees)
		{
			float a = degrees * Mathf.Deg2Rad * Math.Sign(axis.z);
			var d = position - point;
			position = point + new Vector3(d.x * Mathf.Cos(a) - d.y * Mathf.Sin(a), d.x * Mathf.Sin(a) + d.y * Mathf.Cos(a), d.z);
			angle = (angle + degrees * Math.Sign(axis.z)) % 360f;
		}
	}
}
