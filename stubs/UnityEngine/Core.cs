// Stand-in for the game engine (UnityEngine): objects, game objects, components, behaviours, messages, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_name = string.Empty;
		internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && IsNull(this)); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		internal virtual Object CloneObject() { return (Object)MemberwiseClone(); }

		public static Object Instantiate(Object original)
		{
			if (original is Material) return new Material((Material)original);
			// Only Material, Component and GameObject are handled here, so any other Object fails
			// the GameObject cast; Unity copies any Object, ScriptableObjects included.
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			GameObject copy = Scene.CloneHierarchy(source);
			if (original is Component) return copy.GetComponent(original.GetType());
			return copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			// Position and rotation are set only after the copies' Awake has run, unlike Unity,
			// where Awake already sees the object at the given place.
			Transform t = copy is Component ? ((Component)copy).transform : ((GameObject)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		/// <summary>Destroyed at the end of the frame.</summary>
		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Scene.ScheduleDestroy(obj, Time.time + t); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject.m_keepOnLoad = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Scene.Snapshot())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (Component c in go.m_components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_keepOnLoad;
		internal bool m_isPrefab;
		Transform m_transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			m_isPrefab = Scene.s_buildingPrefab;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Scene.Add(this);
		}

		public Transform transform { get { return m_transform; } }
		public bool activeInHierarchy { get { return m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>The engine's old flag: reads whether the object is active in the scene, sets its own state.</summary>
		public bool active { get { return activeInHierarchy; } set { m_activeSelf = value; } }
		/// <summary>
		/// Only the flag changes here, and no OnEnable or OnDisable is sent; Unity calls them on
		/// the object's scripts.
		/// </summary>
		public void SetActive(bool value) { m_activeSelf = value; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			// Awake runs at once even on an inactive object, and OnEnable never follows; Unity
			// holds Awake until the object is active and then calls OnEnable.
			if (!m_isPrefab) Scene.Invoke(c, "Awake");
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			return null;
		}

		/// <summary>
		/// Inactive objects are searched too, unlike Unity, whose GetComponentInChildren returns
		/// only components on active objects unless told to include inactive ones.
		/// </summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			T own = GetComponent<T>();
			if (own != null) return own;
			for (int i = 0; i < transform.childCount; i++)
			{
				T found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return null;
		}

		/// <summary>An active object of that name.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Scene.Snapshot())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public bool CompareTag(string t) { return tag == t; }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in m_components.ToArray())
				if (!c.m_destroyed && Scene.Invoke(c, methodName, value)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : Component { return m_gameObject.GetComponentInChildren<T>(); }
		public bool CompareTag(string t) { return m_gameObject.CompareTag(t); }

		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }

		public Animation animation { get { return m_gameObject.animation; } }
		public AudioSource audio { get { return m_gameObject.audio; } }
		public Camera camera { get { return m_gameObject.camera; } }
		public Renderer renderer { get { return m_gameObject.renderer; } }
		public ParticleEmitter particleEmitter { get { return m_gameObject.particleEmitter; } }

		/// <summary>The engine's own per-frame work for built-in components.</summary>
		internal virtual void EngineUpdate(float dt) { }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// This is a plain field, so setting it sends no OnEnable or OnDisable, unlike Unity's
		/// property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Scene.StartCoroutine(this, routine); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal object m_wait;
		internal bool m_done;
	}

	public sealed class WaitForSeconds
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	/// <summary>The scene's objects and the frame loop that calls the scripts, as the engine does.</summary>
	internal static class Scene
	{
		internal static List<GameObject> s_objects = new List<GameObject>();
		internal static bool s_buildingPrefab;
		static List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
		static List<Coroutine> s_coroutines = new List<Coroutine>();
		static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

		internal static void Add(GameObject go) { if (!go.m_isPrefab) s_objects.Add(go); }
		internal static GameObject[] Snapshot() { return s_objects.ToArray(); }

		static MethodInfo Find(Type type, string method, object value)
		{
			string key = type.FullName + ":" + method + ":" + (value == null ? "" : value.GetType().FullName);
			MethodInfo found;
			if (s_methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != method) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value)) { found = m; break; }
					if (ps.Length == 1 && value == null && !ps[0].ParameterType.IsValueType && found == null) found = m;
					if (ps.Length == 0 && found == null) found = m;
				}
				if (found != null) break;
			}
			s_methods[key] = found;
			return found;
		}

		/// <summary>Calls the method of that name on the component, if it has one; a returned IEnumerator runs as a coroutine.</summary>
		internal static bool Invoke(Component c, string method, object value = null)
		{
			MethodInfo m = Find(c.GetType(), method, value);
			if (m == null) return false;
			try
			{
				object result = m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { value } : null);
				if (result is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
			}
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
			return true;
		}

		internal static bool Runs(MonoBehaviour b) { return !b.m_destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		internal static void SendToAll(string method, object value = null)
		{
			foreach (GameObject go in Snapshot())
				if (!go.m_destroyed)
					foreach (Component c in go.m_components.ToArray())
						if (c is MonoBehaviour && !c.m_destroyed) Invoke(c, method, value);
		}

		static void EachRunning(string method)
		{
			foreach (GameObject go in Snapshot())
				foreach (Component c in go.m_components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null || !Runs(b)) continue;
					if (!b.m_started) { b.m_started = true; Invoke(b, "Start"); }
					if (Runs(b)) Invoke(b, method);
				}
		}

		internal static void Frame()
		{
			Time.time += Time.deltaTime;
			Input.BeginFrame();
			EachRunning("FixedUpdate");
			Physics.CheckTriggers();
			// Unity's LateUpdate pass after Update has no counterpart in this loop.
			EachRunning("Update");
			StepCoroutines();
			foreach (GameObject go in Snapshot())
				foreach (Component c in go.m_components.ToArray())
					if (!c.m_destroyed && go.activeInHierarchy) c.EngineUpdate(Time.deltaTime);
			GUI.BeginFrame();
			// OnGUI runs once per frame here; Unity calls it several times a frame, once for
			// layout, repaint and each input event.
			EachRunning("OnGUI");
			GUI.EndFrame();
			Input.EndFrame();
			DestroyDue();
			Application.ProcessLevelLoad();
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.m_owner = owner;
			co.m_routine = routine;
			Step(co);
			if (!co.m_done) s_coroutines.Add(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			bool more;
			try { more = co.m_routine.MoveNext(); }
			catch (Exception e) { Debug.LogError(e); more = false; }
			if (more)
			{
				co.m_wait = co.m_routine.Current;
				WaitForSeconds wait = co.m_wait as WaitForSeconds;
				if (wait != null) co.m_wait = Time.time + wait.m_seconds;
			}
			else co.m_done = true;
		}

		static bool Ready(object wait)
		{
			if (wait is float) return Time.time >= (float)wait - 1e-4f;
			if (wait is WWW) return ((WWW)wait).isDone;
			if (wait is Coroutine) return ((Coroutine)wait).m_done;
			return true;
		}

		static void StepCoroutines()
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_owner.m_destroyed || !co.m_owner.gameObject.activeInHierarchy) co.m_done = true;
				else if (Ready(co.m_wait)) Step(co);
			}
			s_coroutines.RemoveAll(co => co.m_done);
		}

		/// <summary>True while a coroutine waits on a web request that is not done.</summary>
		internal static bool WaitingOnWeb()
		{
			foreach (Coroutine co in s_coroutines) if (co.m_wait is WWW && !((WWW)co.m_wait).isDone) return true;
			return false;
		}

		internal static void ScheduleDestroy(Object obj, float when) { s_destroys.Add(new KeyValuePair<Object, float>(obj, when)); }

		static void DestroyDue()
		{
			List<KeyValuePair<Object, float>> due = s_destroys.FindAll(d => d.Value <= Time.time + 1e-4f);
			s_destroys.RemoveAll(d => d.Value <= Time.time + 1e-4f);
			foreach (KeyValuePair<Object, float> d in due) DestroyNow(d.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				Component c = (Component)obj;
				// Only OnDestroy is sent here; Unity calls OnDisable first on an enabled script.
				if (c is MonoBehaviour) Invoke(c, "OnDestroy");
				c.m_destroyed = true;
				c.gameObject.m_components.Remove(c);
				return;
			}
			for (int i = go.transform.childCount - 1; i >= 0; i--) DestroyNow(go.transform.GetChild(i).gameObject);
			foreach (Component c in go.m_components.ToArray()) if (c is MonoBehaviour) Invoke(c, "OnDestroy");
			foreach (Component c in go.m_components) c.m_destroyed = true;
			go.m_destroyed = true;
			go.transform.parent = null;
			s_objects.Remove(go);
		}

		internal static GameObject CloneHierarchy(GameObject source)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, null, map);
			copy.name = source.name + "(Clone)";
			foreach (Object o in map.Values)
				if (o is Component && !(o is Transform)) Remap((Component)o, map);
			foreach (Object o in map.Values)
				if (o is Component && !(o is Transform))
				{
					if (o is MonoBehaviour) ((MonoBehaviour)o).m_started = false;
					Invoke((Component)o, "Awake");
				}
			return copy;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			bool prefab = s_buildingPrefab;
			s_buildingPrefab = false;
			GameObject copy = new GameObject(source.name);
			s_buildingPrefab = prefab;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.m_activeSelf = source.m_activeSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.m_localPosition = source.transform.m_localPosition;
			copy.transform.m_localRotation = source.transform.m_localRotation;
			copy.transform.m_localScale = source.transform.m_localScale;
			if (parent != null) copy.transform.SetParentLocal(parent);
			foreach (Component c in source.m_components)
			{
				if (c is Transform) continue;
				// MemberwiseClone copies every field, private and unmarked ones too, and arrays
				// stay shared with the original while copied lists keep their items unmapped;
				// Unity copies only serialized fields and gives arrays and lists their own copies
				// with references remapped.
				Component cc = (Component)c.CloneObject();
				cc.m_gameObject = copy;
				copy.m_components.Add(cc);
				map[c] = cc;
			}
			for (int i = 0; i < source.transform.childCount; i++)
				CloneTree(source.transform.GetChild(i).gameObject, copy.transform, map);
			return copy;
		}

		/// <summary>References into the copied hierarchy point at the copies, as the engine does; lists are copied.</summary>
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					Object o = v as Object;
					Object mapped;
					if (!ReferenceEquals(o, null) && map.TryGetValue(o, out mapped)) f.SetValue(c, mapped);
					else if (v is IList && !(v is Array) && v.GetType().IsGenericType)
					{
						IList list = (IList)Activator.CreateInstance(v.GetType());
						foreach (object item in (IList)v) list.Add(item);
						f.SetValue(c, list);
					}
				}
		}

		/// <summary>Every object not kept across loads is destroyed now.</summary>
		internal static void Unload()
		{
			foreach (GameObject go in Snapshot())
				if (!go.m_destroyed && go.transform.parent == null && !go.m_keepOnLoad) DestroyNow(go);
			s_destroys.RemoveAll(d => d.Key.m_destroyed);
		}

		internal static void Clear()
		{
			foreach (GameObject go in Snapshot()) if (go.transform.parent == null) DestroyNow(go);
			s_objects.Clear();
			s_destroys.Clear();
			s_coroutines.Clear();
		}
	}
}
