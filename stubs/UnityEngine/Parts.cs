// Stand-in for the rest of the Unity 4.6 engine that the game calls: saved settings, log, input, camera,
// physics bodies, particles, animator and textures. There is no renderer, audio or physics engine here:
// the host reports the contacts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Kept in memory; Save writes PlayerPrefs.txt in the working folder, read back at first use.</summary>
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null)
					prefs = File.Exists(FileName) ? File.ReadAllLines(FileName).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
				return prefs;
			}
		}

		static string Get(string key) => Prefs.TryGetValue(key, out string v) ? v : null;
		public static int GetInt(string key) => int.TryParse(Get(key), out int v) ? v : 0;
		public static float GetFloat(string key) => float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0;
		public static void SetInt(string key, int value) => Prefs[key] = value.ToString(CultureInfo.InvariantCulture);
		public static void SetFloat(string key, float value) => Prefs[key] = value.ToString("R", CultureInfo.InvariantCulture);
		public static void SetString(string key, string value) => Prefs[key] = value;
		public static void Save() => File.WriteAllLines(FileName, Prefs.Select(p => p.Key + "=" + p.Value));
		public static void DeleteAll() => prefs = new Dictionary<string, string>();
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	/// <summary>Read by the game as in Unity; the host sets what the device would report.</summary>
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static Vector3 acceleration, mousePosition;
		public static bool[] mouseButtons = new bool[3];
		public static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
		public static bool GetMouseButton(int button) => mouseButtons[button];
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public static class Screen
	{
		public static int width = 800, height = 480;
	}

	public class Camera : Behaviour
	{
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

		/// <summary>A perspective ray with a 60 degree field of view.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float half = Screen.height / 2f, tan = (float)Math.Tan(Math.PI / 6);
			Vector3 local = new Vector3((position.x - Screen.width / 2f) / half * tan, (position.y - half) / half * tan, 1);
			return new Ray(transform.position, transform.rotation * local);
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		/// <summary>The only thing a ray can hit here is the ground plane y = 0, from above.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			if (ray.direction.y >= 0 || ray.origin.y < 0)
				return false;
			hitInfo.point = ray.origin + ray.direction * (-ray.origin.y / ray.direction.y);
			return true;
		}
	}

	/// <summary>Moved by the engine's physics step; no collisions.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public float mass = 1;

		public void AddForce(Vector3 force) => velocity += force * ((float)Engine.FrameTime / mass);
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class MeshCollider : Collider { }

	/// <summary>Made by the host for the object that was hit.</summary>
	public class Collision
	{
		public GameObject gameObject;
	}

	/// <summary>Plays while its object is active; alive while playing, for its duration from the start.</summary>
	public class ParticleSystem : Component
	{
		public float duration = 1;
		public bool enableEmission = true;
		bool playing;
		double startedAt;

		ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
				ps.Live(true);
		}

		public void Stop() => playing = false;
		public bool IsAlive(bool withChildren) => Systems(withChildren).Any(ps => ps.playing && Engine.now < ps.startedAt + ps.duration);

		internal override void Live(bool on)
		{
			playing = on;
			startedAt = Engine.now;
		}
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
		internal int state;
		Dictionary<string, float> values = new Dictionary<string, float>();

		public void Play(int stateNameHash) => state = stateNameHash;

		public static int StringToHash(string name)
		{
			int hash = 0;
			foreach (char c in name)
				hash = hash * 31 + c;
			return hash;
		}

		public void SetBool(string name, bool value) => values[name] = value ? 1 : 0;
		public bool GetBool(string name) => GetFloat(name) != 0;
		public void SetFloat(string name, float value) => values[name] = value;
		public float GetFloat(string name) => values.TryGetValue(name, out float v) ? v : 0;

		internal override Component Copy()
		{
			Animator a = (Animator)base.Copy();
			a.values = new Dictionary<string, float>(values);
			return a;
		}
	}

	/// <summary>With no renderer, the pixels read from the screen are the objects that the frame shows.</summary>
	public class Texture2D : Object
	{
		public int width, height;
		public List<GameObject> shows;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}

		public void ReadPixels(Rect source, int destX, int destY) => shows = Engine.screen;
		public void Apply() { }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Color { }

	public enum TextureFormat { RGB24 }
	public enum TextAnchor { LowerCenter }
	public enum Space { World, Self }

	public class RequireComponent : Attribute
	{
		public RequireComponent(Type type) { }
	}

	public class ContextMenu : Attribute
	{
		public ContextMenu(string itemName) { }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public RectTransform rectTransform => (RectTransform)transform;
	}

	public class Image : Graphic { }

	public class Text : Graphic
	{
		public string text;
	}
}
