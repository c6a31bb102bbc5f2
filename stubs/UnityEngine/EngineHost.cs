// Stand-in for the Unity engine's player loop, seen from the host (example/, tests/): scenes registered as
// builders and loaded at the end of a frame, the frame steps (Start, FixedUpdate, Update, Invoke timers,
// coroutines, LateUpdate, end-of-frame coroutines, the destroy queue, scene loads), the messages found by
// reflection, Instantiate's deep copy, assets and prefabs, and the input given for the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		sealed class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
			public bool done;
		}

		// a scene loads by its name in any case, as in Unity; loadedLevelName is the name it was registered under
		static readonly Dictionary<string, (string name, Action build)> s_Scenes = new Dictionary<string, (string, Action)>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Func<GameObject>> s_PrefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
		static readonly List<GameObject> s_SceneObjects = new List<GameObject>();
		static readonly List<Component> s_Live = new List<Component>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Invocation> s_Invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
		static int s_AssetMode;
		static bool s_Loading;
		static string s_PendingLoad;
		static AsyncOperation s_PendingOp;
		static int s_Frame;

		static readonly List<KeyValuePair<KeyCode, bool>> s_KeyEvents = new List<KeyValuePair<KeyCode, bool>>();
		internal static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();

		internal static string CurrentScene = "";

		/// <summary>Set by Application.Quit: the host ends its loop.</summary>
		public static bool QuitRequested;

		/// <summary>The exceptions the scripts threw inside messages and coroutines (each also logged, as Unity does).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		// ---- scenes and frames ----

		public static void RegisterScene(string name, Action build) { s_Scenes[name] = (name, build); }

		/// <summary>Destroys the scene's objects, runs the builder, then Awake/OnEnable in the order added.</summary>
		public static void LoadScene(string name)
		{
			(string name, Action build) scene;
			if (!s_Scenes.TryGetValue(name, out scene)) {
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in s_SceneObjects.ToArray()) DestroyNow(go);
			s_SceneObjects.Clear();
			s_Live.Clear();
			CurrentScene = scene.name;
			s_Loading = true;
			try {
				scene.build();
			} finally {
				s_Loading = false;
			}
			for (int i = 0; i < s_Live.Count; i++) Bring(s_Live[i]);
		}

		internal static AsyncOperation RequestLoad(string name)
		{
			s_PendingLoad = name;
			s_PendingOp = new AsyncOperation();
			return s_PendingOp;
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) Frame();
		}

		static void Frame()
		{
			s_Frame++;
			Time.time += Time.deltaTime;
			ApplyInput();
			RunStarts();
			// FixedUpdate runs once per frame whenever timeScale is above zero. Unity instead runs
			// it on its fixed timestep, which can mean zero, one or several calls in a frame.
			if (Time.timeScale > 0f) Each("FixedUpdate");
			RunStarts();
			Each("Update");
			RunInvokes();
			RunCoroutines(false);
			Each("LateUpdate");
			RunCoroutines(true);
			RunDestroys();
			if (s_PendingLoad != null) {
				string name = s_PendingLoad;
				AsyncOperation op = s_PendingOp;
				s_PendingLoad = null;
				LoadScene(name);
				op.isDone = true;
			}
			s_SceneObjects.RemoveAll(go => go.m_Destroyed);
			s_Live.RemoveAll(c => c.m_Destroyed);
			s_Coroutines.RemoveAll(co => co.m_Done);
			s_Invokes.RemoveAll(inv => inv.done);
		}

		static void RunStarts()
		{
			for (int i = 0; i < s_Live.Count; i++) {
				Component c = s_Live[i];
				if (!c.m_Started && c.m_EnableCalled && !c.m_Destroyed) {
					c.m_Started = true;
					Call(c, "Start", null, false);
				}
			}
		}

		static void Each(string message)
		{
			int n = s_Live.Count;
			for (int i = 0; i < n; i++) {
				Component c = s_Live[i];
				if (c.m_Started && c.m_EnableCalled && !c.m_Destroyed) Call(c, message, null, false);
			}
		}

		// ---- objects: registration, activation, destruction, lookup ----

		internal static void Register(GameObject go)
		{
			go.m_IsAsset = s_AssetMode > 0;
			if (!go.m_IsAsset) s_SceneObjects.Add(go);
		}

		internal static void Added(Component c)
		{
			if (c.m_GameObject.m_IsAsset) return;
			s_Live.Add(c);
			Bring(c);
		}

		/// <summary>Awake (once) and OnEnable, when the component is alive on an active scene object.</summary>
		internal static void Bring(Component c)
		{
			GameObject go = c.m_GameObject;
			if (s_Loading || c.m_Destroyed || go.m_IsAsset || !go.activeInHierarchy) return;
			if (!c.m_Awoken) {
				c.m_Awoken = true;
				Call(c, "Awake", null, false);
				if (c.m_Destroyed || !go.activeInHierarchy) return;
			}
			if (!c.m_EnableCalled && (!(c is Behaviour) || ((Behaviour)c).enabled)) {
				c.m_EnableCalled = true;
				Call(c, "OnEnable", null, false);
			}
		}

		/// <summary>OnDisable; a deactivated object's coroutines stop too.</summary>
		internal static void Drop(Component c, bool deactivated)
		{
			if (c.m_EnableCalled) {
				c.m_EnableCalled = false;
				Call(c, "OnDisable", null, false);
			}
			if (deactivated) {
				foreach (Coroutine co in s_Coroutines) {
					if (co.m_Owner == c) co.m_Done = true;
				}
			}
		}

		internal static void Propagate(GameObject go, bool nowActive)
		{
			foreach (Component c in go.m_Components.ToArray()) {
				if (nowActive) Bring(c);
				else Drop(c, true);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) {
				if (child.gameObject.m_Active) Propagate(child.gameObject, nowActive);
			}
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void RunDestroys()
		{
			while (true) {
				List<KeyValuePair<Object, float>> due = s_DestroyQueue.FindAll(p => p.Value <= Time.time);
				if (due.Count == 0) return;
				s_DestroyQueue.RemoveAll(p => p.Value <= Time.time);
				foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
			}
		}

		/// <summary>OnDisable and OnDestroy (on the whole hierarchy of a GameObject), then the object equals null.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is Transform) {
				Debug.LogError("Destroying the transform component is not allowed.");
			} else if (obj is GameObject root) {
				List<Component> all = new List<Component>();
				List<GameObject> objects = new List<GameObject>();
				Subtree(root, objects, all);
				foreach (Component c in all) Drop(c, true);
				foreach (Component c in all) {
					if (c.m_Awoken && !c.m_Destroyed) Call(c, "OnDestroy", null, false);
				}
				foreach (GameObject go in objects) go.m_Destroyed = true;
				foreach (Component c in all) c.m_Destroyed = true;
				Transform parent = root.m_Transform.m_Parent;
				if (parent != null) parent.m_Children.Remove(root.m_Transform);
			} else if (obj is Component c) {
				Drop(c, true);
				if (c.m_Awoken) Call(c, "OnDestroy", null, false);
				c.m_Destroyed = true;
				c.m_GameObject.m_Components.Remove(c);
			} else {
				obj.m_Destroyed = true;
			}
		}

		static void Subtree(GameObject go, List<GameObject> objects, List<Component> all)
		{
			objects.Add(go);
			all.AddRange(go.m_Components);
			foreach (Transform child in go.m_Transform.m_Children) Subtree(child.gameObject, objects, all);
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in s_SceneObjects.ToArray()) {
				if (!go.m_Destroyed) yield return go;
			}
		}

		/// <summary>The active scene objects and their components of type T.</summary>
		internal static IEnumerable<T> FindAll<T>() where T : Object
		{
			foreach (GameObject go in SceneObjects()) {
				if (!go.activeInHierarchy) continue;
				if (go is T g) yield return g;
				for (int i = 0; i < go.m_Components.Count; i++) {
					if (!go.m_Components[i].m_Destroyed && go.m_Components[i] is T t) yield return t;
				}
			}
		}

		// ---- messages by reflection ----

		static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();

		/// <summary>[0] = the most derived method of that name without parameters, [1] = with one (private too).</summary>
		static MethodInfo[] Methods(Type type, string name)
		{
			MethodInfo[] found;
			if (s_Methods.TryGetValue((type, name), out found)) return found;
			found = new MethodInfo[2];
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(Declared)) {
					int n = m.Name == name ? m.GetParameters().Length : -1;
					if (n >= 0 && n <= 1 && found[n] == null) found[n] = m;
				}
			}
			s_Methods[(type, name)] = found;
			return found;
		}

		/// <summary>Calls the named method on c if it has one (a returned IEnumerator runs as a coroutine).</summary>
		internal static bool Call(Component c, string name, object value, bool withValue)
		{
			MethodInfo[] found = Methods(c.GetType(), name);
			int pick = withValue ? (found[1] != null ? 1 : 0) : (found[0] != null ? 0 : 1);
			MethodInfo m = found[pick];
			if (m == null) return false;
			try {
				object result = m.Invoke(c, pick == 1 ? new object[] { value } : null);
				if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine, null);
			} catch (TargetInvocationException e) {
				Report(e.InnerException);
			} catch (ArgumentException e) {
				Report(e);
			}
			return true;
		}

		static void Report(Exception e)
		{
			Errors.Add(e);
			Debug.LogException(e);
		}

		// ---- Invoke and coroutines ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
		{
			s_Invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + delay });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (Invocation inv in s_Invokes) {
				if (inv.owner == owner && inv.method == method) inv.done = true;
			}
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in s_Invokes.ToArray()) {
				if (inv.done || inv.owner.m_Destroyed) {
					inv.done = true;
				} else if (Time.time >= inv.due) {
					inv.done = true;
					if (!Call(inv.owner, inv.method, null, false)) {
						Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
					}
				}
			}
		}

		internal static IEnumerator CallForRoutine(MonoBehaviour owner, string method)
		{
			MethodInfo m = Methods(owner.GetType(), method)[0];
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) return null;
			try {
				return (IEnumerator)m.Invoke(owner, null);
			} catch (TargetInvocationException e) {
				Report(e.InnerException);
				return null;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine, name);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in s_Coroutines) {
				if (co.m_Owner == owner && co.m_Name == name) co.m_Done = true;
			}
		}

		/// <summary>Runs the coroutine to its next yield; a yielded IEnumerator runs nested to its end first.</summary>
		static void Advance(Coroutine co)
		{
			while (!co.m_Done) {
				IEnumerator top = co.m_Stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Report(e);
					co.m_Done = true;
					return;
				}
				if (co.m_Done) return;
				if (!more) {
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0) co.m_Done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) {
					co.m_Stack.Push(nested);
					continue;
				}
				co.m_Wait = y;
				co.m_WaitFrame = s_Frame;
				if (y is WaitForSeconds w) co.m_ResumeAt = Time.time + w.m_Seconds;
				return;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_Coroutines.ToArray()) {
				if (co.m_Done) continue;
				if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy) {
					co.m_Done = true;
					continue;
				}
				if ((co.m_Wait is WaitForEndOfFrame) != endOfFrame) continue;
				if (!endOfFrame && (co.m_WaitFrame >= s_Frame || !Ready(co))) continue;
				Advance(co);
			}
		}

		static readonly Dictionary<Type, Func<object, bool>> s_IsDone = new Dictionary<Type, Func<object, bool>>();

		static bool Ready(Coroutine co)
		{
			object wait = co.m_Wait;
			if (wait == null) return true;
			if (wait is WaitForSeconds) return Time.time >= co.m_ResumeAt;
			if (wait is Coroutine other) return other.m_Done;
			Type t = wait.GetType();
			Func<object, bool> isDone;
			if (!s_IsDone.TryGetValue(t, out isDone)) {
				PropertyInfo p = t.GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
				FieldInfo f = t.GetField("isDone", BindingFlags.Instance | BindingFlags.Public);
				if (p != null && p.PropertyType == typeof(bool)) isDone = o => (bool)p.GetValue(o);
				else if (f != null && f.FieldType == typeof(bool)) isDone = o => (bool)f.GetValue(o);
				s_IsDone[t] = isDone;
			}
			return isDone == null || isDone(wait);
		}

		// ---- serialized fields and Instantiate ----

		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, List<FieldInfo>> s_Serialized = new Dictionary<Type, List<FieldInfo>>();
		static readonly object Keep = new object();

		static FieldInfo[] Fields(Type t)
		{
			FieldInfo[] f;
			if (!s_Fields.TryGetValue(t, out f)) s_Fields[t] = f = t.GetFields(Declared);
			return f;
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		/// <summary>As Unity's serializer: null strings, arrays and lists in serialized fields become empty.</summary>
		internal static void FillSerialized(Component c)
		{
			List<FieldInfo> list;
			if (!s_Serialized.TryGetValue(c.GetType(), out list)) {
				list = new List<FieldInfo>();
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType) {
					foreach (FieldInfo f in Fields(t)) {
						Type ft = f.FieldType;
						if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
						if (ft == typeof(string) || IsList(ft) || (ft.IsArray && ft.GetArrayRank() == 1 && !ft.GetElementType().IsArray)) list.Add(f);
					}
				}
				s_Serialized[c.GetType()] = list;
			}
			foreach (FieldInfo f in list) {
				if (f.GetValue(c) != null) continue;
				Type ft = f.FieldType;
				f.SetValue(c, ft == typeof(string) ? "" : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
			}
		}

		/// <summary>Object.Instantiate: copies the whole hierarchy; references inside it point at the copies.</summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
			// Only a GameObject or a Component can be copied here; any other Object throws. Unity
			// can also instantiate other Objects, such as a material or a ScriptableObject.
			if (source == null) throw new NotSupportedException("Instantiate of " + original.GetType().Name + " is not supported here.");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject root = CopyTree(source, null, map, sources);
			root.name = source.name + "(Clone)";
			root.m_Transform.localPosition = position ?? source.m_Transform.position;
			root.m_Transform.localRotation = rotation ?? source.m_Transform.rotation;
			foreach (Component src in sources) {
				Component dst = (Component)map[src];
				for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType) {
					foreach (FieldInfo f in Fields(t)) {
						object v = Copy(f.GetValue(src), map);
						if (v != Keep) f.SetValue(dst, v);
					}
				}
				FillSerialized(dst);
			}
			foreach (Component src in sources) Added((Component)map[src]);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject dst = new GameObject(src.name, src.m_Transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			map[src] = dst;
			map[src.m_Transform] = dst.m_Transform;
			dst.m_Active = src.m_Active;
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.m_Transform.CopyFrom(src.m_Transform);
			if (parent != null) {
				dst.m_Transform.m_Parent = parent;
				parent.m_Children.Add(dst.m_Transform);
			}
			foreach (Component c in src.m_Components) {
				if (c is Transform || c.m_Destroyed) continue;
				Component d = (Component)Activator.CreateInstance(c.GetType(), true);
				d.m_GameObject = dst;
				dst.m_Components.Add(d);
				map[c] = d;
				sources.Add(c);
			}
			foreach (Transform child in src.m_Transform.m_Children) {
				if (!child.m_Destroyed) CopyTree(child.gameObject, dst.m_Transform, map, sources);
			}
			return dst;
		}

		/// <summary>A field value for the copy: Objects remapped, arrays, lists, UnityEvents and [Serializable] classes
		/// copied; any other runtime object (dictionaries, requests, closures...) answers Keep: the copy keeps its own.</summary>
		static object Copy(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object done;
			if (map.TryGetValue(v, out done)) return done;
			Type t = v.GetType();
			if (v is Object || v is string || t.IsValueType) return v;
			if (v is Delegate d) return Rebind(d, map);
			if (v is Array a) {
				Array copy = (Array)a.Clone();
				map[v] = copy;
				Type et = t.GetElementType();
				if (et.IsValueType || et == typeof(string)) return copy;
				int[] index = new int[a.Rank];
				for (int n = 0; n < a.Length; n++) {
					for (int r = a.Rank - 1, rest = n; r >= 0; rest /= a.GetLength(r), r--) index[r] = rest % a.GetLength(r);
					copy.SetValue(CopyItem(a.GetValue(index), map), index);
				}
				return copy;
			}
			if (IsList(t)) {
				IList src = (IList)v;
				IList copy = (IList)Activator.CreateInstance(t, src.Count);
				map[v] = copy;
				foreach (object item in src) copy.Add(CopyItem(item, map));
				return copy;
			}
			if (v is Events.UnityEventBase || (t.IsSerializable && !(t.Namespace ?? "").StartsWith("System"))) {
				object copy = RuntimeHelpers.GetUninitializedObject(t);
				map[v] = copy;
				for (Type b = t; b != null; b = b.BaseType) {
					foreach (FieldInfo f in Fields(b)) f.SetValue(copy, CopyItem(f.GetValue(v), map));
				}
				return copy;
			}
			return Keep;
		}

		static object CopyItem(object v, Dictionary<object, object> map)
		{
			object c = Copy(v, map);
			return c == Keep ? v : c;
		}

		static Delegate Rebind(Delegate d, Dictionary<object, object> map)
		{
			Delegate[] calls = d.GetInvocationList();
			if (calls.Length > 1) {
				Delegate all = null;
				foreach (Delegate call in calls) all = Delegate.Combine(all, Rebind(call, map));
				return all;
			}
			object target;
			if (d.Target != null && map.TryGetValue(d.Target, out target)) return Delegate.CreateDelegate(d.GetType(), target, d.Method);
			return d;
		}

		// ---- assets and prefabs ----

		/// <summary>Runs build in asset mode: what it creates is not in the scene (no messages, not found, kept
		/// across scene loads). Instantiate of the returned root makes a scene object.</summary>
		public static GameObject MakeAsset(Func<GameObject> build)
		{
			s_AssetMode++;
			try {
				return build();
			} finally {
				s_AssetMode--;
			}
		}

		/// <summary>Resources.Load(resourcesPath) answers the asset built (once, lazily) by build.</summary>
		public static void RegisterPrefab(string resourcesPath, Func<GameObject> build)
		{
			s_PrefabBuilders[resourcesPath] = build;
			s_Prefabs.Remove(resourcesPath);
		}

		internal static GameObject Prefab(string path, bool placeholder)
		{
			GameObject go;
			if (s_Prefabs.TryGetValue(path, out go) && go != null) return go;
			Func<GameObject> build;
			if (s_PrefabBuilders.TryGetValue(path, out build)) {
				go = MakeAsset(build);
			} else if (placeholder) {
				string name = path.Substring(path.LastIndexOf('/') + 1);
				go = MakeAsset(() => new GameObject(name));
			} else {
				return null;
			}
			s_Prefabs[path] = go;
			return go;
		}

		// ---- input for the next frame ----

		/// <summary>The key is held from the next frame (GetKeyDown on that frame only) until KeyUp.</summary>
		public static void KeyDown(KeyCode key) { s_KeyEvents.Add(new KeyValuePair<KeyCode, bool>(key, true)); }

		/// <summary>The key is released on the next frame (GetKeyUp on that frame).</summary>
		public static void KeyUp(KeyCode key) { s_KeyEvents.Add(new KeyValuePair<KeyCode, bool>(key, false)); }

		static void ApplyInput()
		{
			s_Down.Clear();
			s_Up.Clear();
			foreach (KeyValuePair<KeyCode, bool> e in s_KeyEvents) {
				if (e.Value) {
					if (s_Held.Add(e.Key)) s_Down.Add(e.Key);
				} else if (s_Held.Remove(e.Key)) {
					s_Up.Add(e.Key);
				}
			}
			s_KeyEvents.Clear();
		}
	}
}
