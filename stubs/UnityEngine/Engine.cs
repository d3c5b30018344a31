// Stand-in for the Unity engine's player loop: the host's handle on the engine stand-in.
//
// Host API (static class UnityEngine.Engine):
//   Engine.Reset()                       clears every static state (objects, scene, time, invokes, coroutines,
//                                        input, PlayerPrefs cache, Resources, quit flag, URLs, seed) for a new game.
//   Engine.SceneBuilder                  Action<string>: builds the objects of the named scene; Application.LoadLevel
//                                        and Engine.LoadScene call it. Scripts added while it runs wake after it returns.
//   Engine.LoadScene(string name)        loads a scene now (destroys every object not kept by DontDestroyOnLoad,
//                                        builds, wakes the new objects: Awake, OnEnable). Use it for the first scene.
//   Engine.Step()                        one frame of 1/30 s: input, Start, fixed steps (FixedUpdate, physics),
//                                        Update, Invokes and coroutines, LateUpdate, end of frame (destroys, level load).
//   Engine.Run(float seconds)            steps that many seconds of frames; stops early once Application.Quit ran.
//   Engine.HasQuit                       true once Application.Quit was called (it prints "Application.Quit").
//   Engine.OpenedURLs                    every address Application.OpenURL got (each also printed "OpenURL: <url>").
//   Engine.MakingPrefabs                 while true, new GameObjects are prefabs: never run, never found; Instantiate
//                                        of one makes scene objects. A GameObject parented under a prefab becomes one too.
//   Engine.CreatePrefab(string name)     a new prefab GameObject (children: create, then SetParent under it).
//   Engine.RegisterResource(string path, Object asset)   what Resources.Load(path) returns.
//   Engine.ResetPrefs()                  forgets the loaded PlayerPrefs, so the next use reads GAME_DATA again.
//   Engine.QueueTouches(params Touch[])  the touches of one coming frame (frames queue up in call order).
//   Engine.Swipe(Vector2 from, Vector2 delta, int moveFrames = 5)   queues Began, moveFrames x Moved, Ended.
//   Engine.PressBack()                   Input.GetKeyDown(KeyCode.Escape) is true during the next frame.
//   Engine.SetTilt(Vector3 acceleration) what Input.acceleration reads from now on.
//   Engine.Tap(string objectName)        OnMouseDown on the scripts of that active object; false if none found.
//   Engine.TapAt(Vector2 screenPoint)    casts from Camera.main through the point (screen 1280x720); OnMouseDown on
//                                        the object hit; returns it or null.
//   Engine.Click(string buttonName)      invokes the onClick of the Button on that active object when it is enabled and
//                                        interactable; false otherwise (or when there is no such button).
//   Engine.Pause(bool paused)            sends OnApplicationPause(paused) to every script.
//   Engine.Online                        whether the device has a network (Application.internetReachability); true after Reset.
//
// Other calls for the host: Random.InitState(seed); LayerMask.NameToLayer(name) gives each new layer name its own
// layer (8 up) for GameObject.layer; assets are made with new Material(name), new Texture2D(w, h), new Cubemap(),
// new Sprite(), new AudioClip(name, lengthSeconds) (a music track stops playing after its length);
// Handheld.Vibrations counts Handheld.Vibrate calls. AddComponent of a UnityEngine.UI type gives the object a
// RectTransform. Rigidbody.useGravity is true by default, as in the engine: bodies that must stay level need it off
// or FreezePositionY. A script's exception is printed and the frame goes on, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>Runs frames, loads scenes, wakes and dispatches to scripts; the host's calls into the engine stand-in.</summary>
	public static class Engine {
		public static Action<string> SceneBuilder;
		public static bool HasQuit { get; internal set; }
		public static bool MakingPrefabs;
		public static bool Online = true;
		public static readonly List<string> OpenedURLs = new List<string>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static int building;
		internal static string pendingLevel;

		/// <summary>A method to call by name at a time.</summary>
		internal sealed class PendingInvoke {
			public MonoBehaviour owner;
			public string method;
			public float at;
		}

		// ---- host calls ----

		public static void Reset() {
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			objects.Clear(); behaviours.Clear(); colliders.Clear(); bodies.Clear();
			pendingDestroys.Clear(); invokes.Clear(); coroutines.Clear(); OpenedURLs.Clear();
			building = 0; pendingLevel = null; SceneBuilder = null; HasQuit = false; MakingPrefabs = false; Online = true;
			Application.loadedLevel = null;
			Application.targetFrameRate = 30;
			Screen.sleepTimeout = 0;
			Handheld.Vibrations = 0;
			Social.Active = null;
			Resources.registry.Clear();
			Time.Reset(); Input.Reset(); Random.Reset(); Physics.Reset(); LayerMask.Reset(); RenderSettings.Reset(); PlayerPrefs.ResetCache();
		}

		public static void LoadScene(string name) {
			pendingLevel = null;
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed && (object)g.tr.parentTransform == null && !g.keep) DestroyNow(g);
			Application.loadedLevel = name;
			building++;
			try { if (SceneBuilder != null) SceneBuilder(name); } finally { building--; }
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed && (object)g.tr.parentTransform == null) Wake(g);
			// What the new scene's Awakes destroyed goes before its first frame, so it never starts.
			foreach (KeyValuePair<Object, float> d in pendingDestroys.FindAll(p => p.Value <= Time.time)) { pendingDestroys.Remove(d); DestroyNow(d.Key); }
		}

		public static void Step() {
			Time.frames++;
			Time.realTime += Time.FrameLength;
			Time.scaledDelta = Time.FrameLength * Time.timeScale;
			Time.scaledTime += Time.scaledDelta;
			Input.NextFrame();
			StartPending();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.scaledTime + 1e-5f) {
				Time.fixedTime += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				try { ForEach("FixedUpdate"); Physics.Step(); } finally { Time.inFixedStep = false; }
			}
			ForEach("Update");
			foreach (PendingInvoke i in invokes.ToArray()) {
				if (i.owner == null) { invokes.Remove(i); continue; }
				if (Time.time >= i.at) { invokes.Remove(i); Call(i.owner, i.method, null); }
			}
			RunCoroutines();
			ForEach("LateUpdate");
			float now = Time.time;
			List<KeyValuePair<Object, float>> due = pendingDestroys.FindAll(d => d.Value <= now);
			pendingDestroys.RemoveAll(d => d.Value <= now);
			foreach (KeyValuePair<Object, float> d in due) DestroyNow(d.Key);
			if (pendingLevel != null) LoadScene(pendingLevel);
		}

		public static void Run(float seconds) {
			int frames = (int)Math.Round(seconds / Time.FrameLength);
			for (int i = 0; i < frames && !HasQuit; i++) Step();
		}

		public static GameObject CreatePrefab(string name) {
			bool was = MakingPrefabs;
			MakingPrefabs = true;
			try { return new GameObject(name); } finally { MakingPrefabs = was; }
		}

		public static void RegisterResource(string path, Object asset) { Resources.registry[path] = asset; }
		public static void ResetPrefs() { PlayerPrefs.ResetCache(); }
		public static void QueueTouches(params Touch[] touches) { Input.queued.Enqueue(touches); }

		public static void Swipe(Vector2 from, Vector2 delta, int moveFrames = 5) {
			Vector2 step = delta / moveFrames, at = from;
			QueueTouches(new Touch { position = at, phase = TouchPhase.Began });
			for (int i = 0; i < moveFrames; i++) { at += step; QueueTouches(new Touch { position = at, deltaPosition = step, phase = TouchPhase.Moved }); }
			QueueTouches(new Touch { position = at, phase = TouchPhase.Ended });
		}

		public static void PressBack() { Input.backQueued = true; }
		public static void SetTilt(Vector3 acceleration) { Input.acceleration = acceleration; }

		public static bool Tap(string objectName) {
			GameObject g = GameObject.Find(objectName);
			if (g == null) return false;
			SendMessage(g, "OnMouseDown", null);
			return true;
		}

		public static GameObject TapAt(Vector2 screenPoint) {
			Camera cam = Camera.main;
			RaycastHit hit;
			if (cam == null || !Physics.Raycast(cam.ScreenPointToRay(screenPoint), out hit)) return null;
			SendMessage(hit.collider.gameObject, "OnMouseDown", null);
			return hit.collider.gameObject;
		}

		public static bool Click(string buttonName) {
			GameObject g = GameObject.Find(buttonName);
			UI.Button b = g == null ? null : g.GetComponent<UI.Button>();
			if (b == null || !b.enabled || !b.interactable) return false;
			b.onClick.Invoke();
			return true;
		}

		public static void Pause(bool paused) {
			foreach (MonoBehaviour b in behaviours.ToArray()) if (!b.destroyed && b.awoken) Call(b, "OnApplicationPause", paused);
		}

		// ---- life cycle ----

		internal static void Register(Component c) {
			if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			else if (c is Collider) colliders.Add((Collider)c);
			else if (c is Rigidbody) bodies.Add((Rigidbody)c);
		}

		static void Unregister(Component c) {
			if (c is MonoBehaviour) behaviours.Remove((MonoBehaviour)c);
			else if (c is Collider) colliders.Remove((Collider)c);
			else if (c is Rigidbody) bodies.Remove((Rigidbody)c);
		}

		/// <summary>Awake (once) and OnEnable for a script that is now enabled on an active object.</summary>
		internal static void Wake(Component c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			if (!b.awoken) { b.awoken = true; Call(b, "Awake", null); }
			if (!b.destroyed && !b.enabledCalled && b.enabled && b.go.activeInHierarchy) { b.enabledCalled = true; Call(b, "OnEnable", null); }
		}

		internal static void Wake(GameObject g) {
			if (g.destroyed || g.prefab || !g.activeInHierarchy) return;
			foreach (Component c in g.components.ToArray()) if (!c.destroyed) Wake(c);
			foreach (Transform ch in g.tr.children.ToArray()) Wake(ch.go);
		}

		internal static void ActivityChanged(GameObject g, bool nowActive) {
			if (nowActive) { if (building == 0) Wake(g); return; }
			DisableTree(g);
			foreach (Coroutine c in coroutines) if (!c.owner.go.activeInHierarchy) c.done = true;
		}

		static void DisableTree(GameObject g) {
			foreach (Component c in g.components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable", null); }
			}
			foreach (Transform ch in g.tr.children.ToArray()) DisableTree(ch.go);
		}

		internal static void SetEnabledState(MonoBehaviour b, bool on) {
			if (on) Wake(b);
			else if (b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable", null); }
		}

		static void StartPending() {
			bool any = true;
			while (any) {
				any = false;
				foreach (MonoBehaviour b in behaviours.ToArray()) {
					if (b.destroyed || !b.awoken || b.started || !b.enabled || !b.go.activeInHierarchy) continue;
					b.started = true;
					any = true;
					IEnumerator routine = Call(b, "Start", null) as IEnumerator;
					if (routine != null) b.StartCoroutine(routine);
				}
			}
		}

		static void ForEach(string message) {
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.destroyed && b.started && b.enabled && b.go.activeInHierarchy) Call(b, message, null);
		}

		static void RunCoroutines() {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done || c.owner == null || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
				if (c.Ready()) c.MoveNext();
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- messages by name ----

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		static MethodInfo FindMethod(Type type, string name) {
			(Type, string) key = (type, name);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && (found == null || m.GetParameters().Length > 0)) found = m;
			methods[key] = found;
			return found;
		}

		/// <summary>Calls a script's method by name (with one argument if it takes one); errors are logged, as the engine does.</summary>
		internal static object Call(MonoBehaviour b, string name, object arg) {
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null) return null;
			try {
				return m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { arg });
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException.ToString());
				return null;
			}
		}

		internal static void SendMessage(GameObject g, string name, object arg) {
			foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour && !c.destroyed) Call((MonoBehaviour)c, name, arg);
		}

		// ---- destroying ----

		internal static void DestroyNow(Object o) {
			if ((object)o == null || o.destroyed) return;
			GameObject g = o as GameObject;
			if (g != null) {
				if ((object)g.tr.parentTransform != null) g.tr.parentTransform.children.Remove(g.tr);
				DestroyTree(g);
				return;
			}
			Component c = o as Component;
			if (c == null) { o.destroyed = true; return; }
			if (c is Transform) return;
			Retire(c);
			c.go.components.Remove(c);
		}

		static void DestroyTree(GameObject g) {
			foreach (Transform ch in g.tr.children.ToArray()) DestroyTree(ch.go);
			foreach (Component c in g.components.ToArray()) Retire(c);
			g.destroyed = true;
			objects.Remove(g);
		}

		static void Retire(Component c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable", null); }
			if (b != null && b.awoken) Call(b, "OnDestroy", null);
			c.destroyed = true;
			Unregister(c);
		}

		internal static void MakePrefab(GameObject g) {
			g.prefab = true;
			objects.Remove(g);
			foreach (Component c in g.components) Unregister(c);
			foreach (Transform ch in g.tr.children) MakePrefab(ch.go);
		}

		// ---- Instantiate ----

		/// <summary>Copies the whole hierarchy with its components, points references inside it at the copies, then wakes it.</summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			GameObject src = original as GameObject ?? ((Component)original).go;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(src, null, map);
			foreach (KeyValuePair<object, object> p in map)
				if (p.Key is Component) foreach (FieldInfo f in CopiedFields(p.Key.GetType())) f.SetValue(p.Value, Remap(f.GetValue(p.Key), map));
			root.name = src.name + "(Clone)";
			root.tr.localPosition = position ?? src.tr.position;
			root.tr.localRotation = rotation ?? src.tr.rotation;
			if (building == 0) Wake(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<object, object> map) {
			GameObject d = new GameObject(s.name);
			d.tag = s.tag; d.layer = s.layer; d.activeSelfFlag = s.activeSelfFlag;
			if (s.tr is RectTransform) d.AddComponent(typeof(RectTransform));
			map[s] = d;
			map[s.tr] = d.tr;
			d.tr.parentTransform = parent;
			if ((object)parent != null) parent.children.Add(d.tr);
			foreach (Component c in s.components) {
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = d;
				d.components.Add(n);
				if (!d.prefab) Register(n);
				map[c] = n;
			}
			foreach (Transform ch in s.tr.children) CopyTree(ch.go, d.tr, map);
			return d;
		}

		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		/// <summary>The fields the engine would serialise: all of its own types' state; public or [SerializeField] fields of scripts.</summary>
		static List<FieldInfo> CopiedFields(Type type) {
			List<FieldInfo> list;
			if (fieldCache.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != typeof(Object); t = t.BaseType) {
				bool engineType = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
#pragma warning disable SYSLIB0050 // [NonSerialized] marks the engine's runtime state
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
#pragma warning restore SYSLIB0050
					if (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
				}
			}
			fieldCache[type] = list;
			return list;
		}

		static object Remap(object v, Dictionary<object, object> map) {
			if (v == null) return null;
			object copy;
			if (v is Object) return map.TryGetValue(v, out copy) ? copy : v;
			if (v is Events.UnityEvent) return ((Events.UnityEvent)v).Copy(map);
			Array a = v as Array;
			if (a != null) {
				Array n = (Array)a.Clone();
				if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType) for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map), i);
				return n;
			}
			if (v is IList && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) n.Add(Remap(e, map));
				return n;
			}
			return v;
		}
	}
}
