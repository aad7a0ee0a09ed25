/*
 * Stand-in for the game engine's host part: the scene that holds the objects, scene loading,
 * Instantiate and Destroy, the messages to the scripts (Awake, Start, Update, OnGUI, triggers and
 * collisions, pause and quit) and the frame loop. Not an engine API: the example and the tests
 * drive it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]

namespace UnityEngine
{
	/// <summary>
	/// Holds the scene as a list of game objects and drives it. Load removes every tree whose root
	/// is not kept, runs the registered builder with building set so that no Awake fires mid-build,
	/// and then awakens each object. Step advances one frame: it sets input, runs Start, Update,
	/// box-overlap physics and OnGUI, then EndOfFrame removes destroyed objects and loads any
	/// pending scene. Instantiate clones a tree and remaps public fields that point inside it
	/// before awakening the copy. Messages are found by reflection and cached by type and name.
	/// </summary>
	public static class Host
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly HashSet<long> touching = new HashSet<long>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static bool building;
		internal static string pendingLevel, pressedLabel;

		public static bool QuitRequested { get; set; }
		public static int Frame { get; private set; }

		/// <summary>The file that PlayerPrefs reads and writes.</summary>
		public static string PrefsFile
		{
			get { return prefsFile ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs"); }
			set { prefsFile = value; PlayerPrefs.Reload(); }
		}
		static string prefsFile;

		internal static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed); } }

		public static void Register(string scene, Action build) { scenes[scene] = build; }

		/// <summary>Empties the scene, kept objects too, and starts time again.</summary>
		public static void Reset()
		{
			foreach (var go in objects.ToList())
				Remove(go);
			touching.Clear();
			doomed.Clear();
			pendingLevel = pressedLabel = null;
			QuitRequested = false;
			Time.time = 0;
			Time.timeScale = 1;
			Frame = 0;
			Input.acceleration = Vector3.zero;
			Application.loadedLevelName = null;
		}

		/// <summary>Replaces the scene by the one registered under the name.</summary>
		public static void Load(string scene)
		{
			foreach (var go in objects.Where(o => !Root(o).keep).ToList())
				Remove(go);
			Application.loadedLevelName = scene;
			Console.WriteLine("-- scene " + scene);
			building = true;
			try {
				scenes[scene]();
			}
			finally {
				building = false;
			}
			foreach (var go in objects.ToList())
				Awaken(go);
		}

		static GameObject Root(GameObject go)
		{
			var t = go.transform;
			while (t.parent != null)
				t = t.parent;
			return t.gameObject;
		}

		/// <summary>Takes the object and its children out of the scene: a template for Instantiate.</summary>
		public static GameObject Prefab(GameObject go)
		{
			foreach (var o in Tree(go)) {
				o.prefab = true;
				objects.Remove(o);
			}
			return go;
		}

		internal static void Add(GameObject go) { objects.Add(go); }

		static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform)
				foreach (var o in Tree(child.gameObject))
					yield return o;
		}

		internal static void Awaken(GameObject go)
		{
			if (building || go.prefab || go.destroyed || !go.activeInHierarchy)
				return;
			foreach (var o in Tree(go).Where(o => o.activeSelf))
				foreach (var mb in o.components.OfType<MonoBehaviour>().Where(m => !m.awoken).ToList()) {
					mb.awoken = true;
					Call(mb, "Awake", null);
				}
		}

		internal static Object Instantiate(Object original, Vector3 position)
		{
			var source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			bool wasBuilding = building;
			building = true;
			var copy = Clone(source, null, map);
			building = wasBuilding;
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
				CopyFields(pair.Key, pair.Value, map);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			Awaken(copy);
			return map[original];
		}

		static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, active = source.active };
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.angle = source.transform.angle;
			foreach (var c in source.components.Where(c => !(c is Transform)))
				map[c] = copy.AddComponent(c.GetType());
			foreach (Transform child in source.transform)
				Clone(child.gameObject, copy.transform, map);
			return copy;
		}

		/// <summary>Copies the public fields, pointing references inside the copied tree at the copies.</summary>
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(f => !f.IsInitOnly)) {
					var value = f.GetValue(from);
					var array = value as Object[];
					if (array != null) {
						var mapped = (Object[])Array.CreateInstance(array.GetType().GetElementType(), array.Length);
						for (int i = 0; i < array.Length; i++)
							mapped[i] = Map(array[i], map);
						value = mapped;
					}
					else if (value is Object)
						value = Map((Object)value, map);
					f.SetValue(to, value);
				}
		}

		static Object Map(Object o, Dictionary<Object, Object> map)
		{
			Object mapped;
			return (object)o != null && map.TryGetValue(o, out mapped) ? mapped : o;
		}

		internal static void Destroy(Object obj)
		{
			if ((object)obj != null && !doomed.Contains(obj))
				doomed.Add(obj);
		}

		static void Remove(GameObject go)
		{
			foreach (var o in Tree(go).ToList()) {
				o.destroyed = true;
				foreach (var c in o.components)
					c.destroyed = true;
				objects.Remove(o);
			}
			if (go.transform.parent != null)
				go.transform.parent = null;
		}

		/// <summary>Calls a method by name on the component, whatever its visibility; false when it has none.</summary>
		internal static bool Call(Component target, string name, object arg)
		{
			var type = target.GetType();
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) {
				for (var t = type; m == null && t != null; t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				methods[key] = m;
			}
			if (m == null)
				return false;
			try {
				m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e) {
				Console.Error.WriteLine(e.InnerException);
			}
			return true;
		}

		static List<Behaviour> Live()
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Behaviour>().ToList();
		}

		static bool Runs(Behaviour b) { return b.enabled && !b.destroyed && b.gameObject.activeInHierarchy; }

		/// <summary>Sends a message to every behaviour of the scene (pause, quit).</summary>
		public static void Broadcast(string message, object arg)
		{
			foreach (var b in Live().OfType<MonoBehaviour>())
				Call(b, message, arg);
		}

		/// <summary>Runs one frame: Start, Update, physics, OnGUI, then destroys and scene loads.</summary>
		public static void Step(KeyCode key = KeyCode.None, bool tap = false, string guiLabel = null)
		{
			Frame++;
			Time.time += Time.deltaTime;
			Input.keyDown = key;
			Input.anyKeyDown = tap || key != KeyCode.None;
			pressedLabel = guiLabel;
			foreach (var mb in Live().OfType<MonoBehaviour>().Where(m => !m.started)) {
				if (!Runs(mb))
					continue;
				mb.started = true;
				Call(mb, "Start", null);
			}
			foreach (var b in Live().Where(b => !(b is MonoBehaviour) || ((MonoBehaviour)b).started))
				if (Runs(b))
					Call(b, "Update", null);
			// Trigger and collision messages come after Update here. Unity runs its physics step
			// and sends these messages before Update within a frame.
			Physics();
			// OnGUI runs once per frame here. Unity calls it once for each GUI event, often
			// several times a frame.
			foreach (var b in Live().OfType<MonoBehaviour>())
				if (Runs(b))
					Call(b, "OnGUI", null);
			Input.keyDown = KeyCode.None;
			Input.anyKeyDown = false;
			pressedLabel = null;
			EndOfFrame();
		}

		static void EndOfFrame()
		{
			foreach (var obj in doomed.ToList()) {
				var go = obj as GameObject;
				if (go != null)
					Remove(go);
				else {
					obj.destroyed = true;
					var c = obj as Component;
					if (c != null)
						c.gameObject.components.Remove(c);
				}
			}
			doomed.Clear();
			if (pendingLevel != null) {
				var level = pendingLevel;
				pendingLevel = null;
				Load(level);
			}
		}

		/// <summary>Box overlaps that begin this frame between colliders where one has a Rigidbody.</summary>
		static void Physics()
		{
			// Only enter messages are sent here. Unity also sends stay and exit messages for
			// overlaps that continue or end.
			var colliders = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Collider>().Where(c => c.enabled).ToList();
			var now = new HashSet<long>();
			foreach (var a in colliders.Where(c => c.rigidbody != null))
				foreach (var b in colliders) {
					if (a.gameObject == b.gameObject || (b.rigidbody != null && b.GetInstanceID() < a.GetInstanceID()))
						continue;
					if (!a.bounds.Intersects(b.bounds))
						continue;
					long key = Math.Min(a.GetInstanceID(), b.GetInstanceID()) * 1000000000L + Math.Max(a.GetInstanceID(), b.GetInstanceID());
					now.Add(key);
					if (touching.Contains(key))
						continue;
					if (a.isTrigger || b.isTrigger) {
						a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
						b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
					}
					else {
						a.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = b.gameObject }, SendMessageOptions.DontRequireReceiver);
						b.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = a.gameObject }, SendMessageOptions.DontRequireReceiver);
					}
				}
			touching.Clear();
			touching.UnionWith(now);
		}

		/// <summary>Sets the tilt that Input.acceleration reports from now on.</summary>
		public static void Tilt(float x) { Input.acceleration = new Vector3(x, 0, 0); }
	}
}
