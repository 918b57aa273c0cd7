// Stand-in for the Unity 4.6 engine, which can't run here: a plain world of GameObjects and components
// that calls the game's scripts as Unity does, one frame at a time, driven by a host through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		/// <summary>
		/// Only GameObjects can be copied in this stub: any other Object fails the cast, whereas
		/// Unity's Instantiate also clones a component together with its GameObject.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			Transform t = ((GameObject)original).transform;
			return Instantiate(original, t.position, t.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = ((GameObject)original).Copy(null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Refresh(copy);
			return copy;
		}

		/// <summary>
		/// Here a GameObject is torn down at once, with OnDisable and OnDestroy run inside this
		/// call, and a component is only marked destroyed and stays on its GameObject; Unity
		/// destroys either after the current Update loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject go && !go.destroyed)
				Engine.Remove(go);
			obj.destroyed = true;
		}

		public static void DestroyImmediate(Object obj) => Destroy(obj);

		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;

		/// <summary>
		/// Only components are collected, so asking for GameObject gives an empty array here, where
		/// Unity returns the active GameObjects.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject o in Engine.objects)
				if (o.activeInScene)
					foreach (Component c in o.components)
						if (c is T t)
							found.Add(t);
			return found.ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		// A destroyed object compares equal to null, as in Unity.
		static bool Alive(Object o) => o is not null && !o.destroyed;
		public static bool operator ==(Object a, Object b) => Alive(a) ? (object)a == b : !Alive(b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal bool active = true, prefab, keep;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = Attach(new Transform());
			Engine.objects.Add(this);
		}

		public bool activeSelf => active;
		internal bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
		internal bool inScene => !destroyed && (transform.parent is null ? !prefab : transform.parent.gameObject.inScene);
		internal bool activeInScene => inScene && activeInHierarchy;
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

		public void SetActive(bool value)
		{
			active = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			// UI graphics live on a RectTransform, which takes the place of the plain Transform.
			if (typeof(UI.Graphic).IsAssignableFrom(typeof(T)) && !(transform is RectTransform))
			{
				components.Remove(transform);
				transform = Attach(new RectTransform());
			}
			T c = Attach(new T());
			Engine.Refresh(this);
			return c;
		}

		public T GetComponent<T>() where T : Component => components.Find(c => c is T) as T;

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject o in Engine.Tree(this))
				if (o.activeInHierarchy)
					found.AddRange(o.components.FindAll(c => c is T).ConvertAll(c => (T)c));
			return found.ToArray();
		}

		/// <summary>
		/// A message with no receiver is dropped silently here, where Unity by default logs an
		/// error.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			if (inScene)
				foreach (Component c in components.ToArray())
					if (c is MonoBehaviour)
						Engine.Call(c, methodName, value);
		}

		/// <summary>
		/// A tag that no active object in the scene carries gives null; Unity does the same for a
		/// defined tag but throws for one never defined, which this stub does not check.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.Find(o => o.tag == tag && o.activeInScene);

		internal T Attach<T>(T c) where T : Component
		{
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		internal GameObject Copy(Transform parent)
		{
			GameObject go = new GameObject(parent is null ? name + "(Clone)" : name) { tag = tag, active = active };
			go.transform.parent = parent;
			go.transform.position = transform.position;
			go.transform.rotation = transform.rotation;
			foreach (Component c in components)
				if (c != transform)
					go.Attach(c.Copy());
			foreach (Transform child in transform.children)
				child.gameObject.Copy(go.transform);
			return go;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool live, awake, started;

		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public ParticleSystem particleSystem => gameObject.particleSystem;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();

		internal virtual bool On => true;
		internal virtual void Live(bool on) { }

		internal virtual Component Copy()
		{
			Component c = (Component)MemberwiseClone();
			c.live = c.awake = c.started = false;
			return c;
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				_enabled = value;
				Engine.Refresh(gameObject);
			}
		}

		internal override bool On => _enabled;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// StartCoroutine returns nothing here, unlike Unity's, which returns a Coroutine; as in
		/// Unity, the routine runs to its first yield inside this call.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, it = routine }, true);
		public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null));
		public void StopAllCoroutines() => Engine.routines.RemoveAll(r => (object)r.owner == this);
		public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Routine { owner = this, method = methodName, until = Engine.now + time });
		public void CancelInvoke() => Engine.invokes.RemoveAll(r => (object)r.owner == this);
		internal override void Live(bool on) => Engine.Call(this, on ? "OnEnable" : "OnDisable");
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		Transform _parent;
		internal List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return _parent; }
			set
			{
				_parent?.children.Remove(this);
				_parent = value;
				value?.children.Add(this);
			}
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);
			rotation = relativeTo == Space.Self ? rotation * q : q * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void Translate(Vector3 translation) => position += rotation * translation;

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			rotation = Quaternion.Euler(-Quaternion.Deg(Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z))), Quaternion.Deg(Math.Atan2(d.x, d.z)), 0);
		}
	}

	public class RectTransform : Transform { }

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static void LoadLevel(int index) => Engine.pendingLevel = index;
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime => Engine.fixedStep ? (float)Engine.FrameTime : (float)Engine.FrameTime * timeScale;
	}

	/// <summary>
	/// The host's side of the stand-in: it builds the scenes, runs the frames and reports the contacts.
	/// </summary>
	public static class Engine
	{
		public static Action<int> SceneBuilder;
		/// <summary>Called each physics step, for the host to deliver the contacts.</summary>
		public static Action Contacts;
		/// <summary>The length of a frame, which is also the physics step.</summary>
		internal const double FrameTime = 0.02;

		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator it;
			public string method;
			public double until;
			public bool endOfFrame;
			public int frame;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<GameObject> screen = new List<GameObject>();
		internal static List<Routine> routines = new List<Routine>(), invokes = new List<Routine>();
		internal static double now;
		internal static bool fixedStep;
		internal static int pendingLevel = -1;
		static int frame;
		static bool building;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Keeps the object out of the scene, as a prefab that Instantiate copies.</summary>
		public static GameObject Prefab(GameObject go)
		{
			go.prefab = true;
			return go;
		}

		public static void Run(double seconds)
		{
			for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
				Frame();
		}

		public static void Frame()
		{
			frame++;
			now += FrameTime * Time.timeScale;
			Each(b => !b.started, b =>
			{
				b.started = true;
				Call(b, "Start");
			});
			// FixedUpdate and the physics step run exactly once a frame whenever timeScale is
			// above zero, whatever its value; Unity runs them at a fixed rate of scaled time, so a
			// timeScale of 0.5 there gives about one step every two frames.
			if (Time.timeScale > 0)
			{
				fixedStep = true;
				Each(b => b.started, b => Call(b, "FixedUpdate"));
				// Physics here is only this move by velocity, with no gravity or collision
				// response; contacts come from the host's Contacts callback instead.
				foreach (Rigidbody r in Object.FindObjectsOfType<Rigidbody>())
					if (!r.isKinematic)
						r.transform.position += r.velocity * (float)FrameTime;
				Contacts?.Invoke();
				fixedStep = false;
			}
			Each(b => b.started, b => Call(b, "Update"));
			Resume(false);
			foreach (Routine r in invokes.ToArray())
				if (r.until <= now + 1e-6 && invokes.Remove(r) && !r.owner.destroyed)
					Call(r.owner, r.method);
			// The frame is drawn: what is shown now is what ReadPixels reads at the end of the frame,
			// so it is kept only when a routine waits for that.
			if (routines.Exists(r => r.endOfFrame))
				screen = objects.FindAll(o => o.activeInScene);
			Resume(true);
			if (pendingLevel >= 0)
				Load();
		}

		/// <summary>Empties the world and the clock for a test, with a fixed Random seed and no input.</summary>
		public static void Reset()
		{
			foreach (GameObject o in objects.ToArray())
				if (o.transform.parent is null)
					Remove(o);
			routines.Clear();
			invokes.Clear();
			now = frame = 0;
			pendingLevel = -1;
			Time.timeScale = 1;
			Application.loadedLevel = 0;
			Random.rng = new System.Random(0);
			Input.touches = new Touch[0];
			Input.acceleration = Vector3.zero;
		}

		static void Load()
		{
			int level = pendingLevel;
			pendingLevel = -1;
			foreach (GameObject o in objects.ToArray())
				if (o.transform.parent is null && !o.keep && !o.prefab)
					Remove(o);
			Application.loadedLevel = level;
			building = true;
			SceneBuilder(level);
			building = false;
			// As when Unity loads a scene, its objects wake only once the whole scene is there.
			foreach (GameObject o in objects.ToArray())
				if (o.transform.parent is null)
					Refresh(o);
		}

		static void Each(Func<MonoBehaviour, bool> when, Action<MonoBehaviour> act)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject o in objects)
				foreach (Component c in o.components)
					if (c.live && c is MonoBehaviour b)
						list.Add(b);
			foreach (MonoBehaviour b in list)
				if (b.live && when(b))
					act(b);
		}

		static void Resume(bool endOfFrame)
		{
			foreach (Routine r in routines.ToArray())
				if (r.endOfFrame == endOfFrame && (endOfFrame || r.frame < frame) && r.until <= now + 1e-6 && routines.Contains(r))
					Step(r, false);
		}

		internal static void Step(Routine r, bool first)
		{
			if (first)
				routines.Add(r);
			r.frame = frame;
			if (!r.it.MoveNext())
			{
				routines.Remove(r);
				return;
			}
			r.endOfFrame = r.it.Current is WaitForEndOfFrame;
			r.until = r.it.Current is WaitForSeconds w ? now + w.seconds : 0;
		}

		/// <summary>
		/// Brings each component of the object and its children in line with whether it is alive:
		/// Awake once, then OnEnable or OnDisable as it comes alive or leaves.
		/// </summary>
		internal static void Refresh(GameObject go)
		{
			if (building)
				return;
			bool active = go.activeInScene;
			foreach (Component c in go.components.ToArray())
			{
				if (active && c is MonoBehaviour && !c.awake)
				{
					c.awake = true;
					Call(c, "Awake");
				}
				bool on = active && c.On;
				if (on != c.live)
				{
					c.live = on;
					c.Live(on);
				}
				if (!active && c is MonoBehaviour b)
					b.StopAllCoroutines();
			}
			foreach (Transform t in go.transform.children.ToArray())
				Refresh(t.gameObject);
		}

		internal static void Remove(GameObject go)
		{
			List<GameObject> tree = Tree(go);
			foreach (GameObject o in tree)
			{
				o.destroyed = true;
				o.components.ForEach(c => c.destroyed = true);
			}
			Refresh(go);
			foreach (GameObject o in tree)
				foreach (Component c in o.components)
					if (c.awake)
						Call(c, "OnDestroy");
			objects.RemoveAll(o => o.destroyed);
			go.transform.parent = null;
		}

		internal static List<GameObject> Tree(GameObject go)
		{
			List<GameObject> tree = new List<GameObject> { go };
			foreach (Transform t in go.transform.children)
				tree.AddRange(Tree(t.gameObject));
			return tree;
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo m))
				methods[(type, name)] = m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m;
		}

		internal static void Call(Component c, string method, object arg = null)
		{
			MethodInfo m = Method(c.GetType(), method);
			try
			{
				m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}
}
