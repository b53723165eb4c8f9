// Stand-in for the Unity engine: physics queries, the camera and the remaining components -
// LayerMask, Physics.Raycast against BoxColliders, Camera (main, ScreenPointToRay), Renderer,
// SpriteRenderer, MeshRenderer, AudioSource, Animator - and the Android bridge (AndroidJavaObject,
// AndroidJavaClass), which only records calls. Our own code; nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	// Built-in layers: Default 0, TransparentFX 1, "Ignore Raycast" 2, Water 4, UI 5; any other name
	// gets the next free number from 8 on, the same one every time.
	public struct LayerMask
	{
		static readonly Dictionary<string, int> sLayers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};
		static int sNext = 8;

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int layer;
			if (sLayers.TryGetValue(layerName, out layer)) return layer;
			if (sNext > 31)
			{
				Debug.LogError("LayerMask.NameToLayer(\"" + layerName + "\"): no free layer left");
				return -1;
			}
			layer = sNext++;
			sLayers[layerName] = layer;
			return layer;
		}

	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		// The nearest enabled BoxCollider of an active scene object whose layer is in the mask, hit
		// within maxDistance. A ray starting inside (or on) a box hits it at distance 0.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			if (dir.sqrMagnitude < 1e-12f) return false;
			bool hit = false;
			float best = float.MaxValue;
			foreach (Component c in Scene.AllComponents(true))
			{
				BoxCollider box = c as BoxCollider;
				if (box == null || !box.enabled || box.mDestroyed) continue;
				if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
				float t;
				if (!box.Intersect(origin, dir, out t)) continue;
				if (t > maxDistance || t >= best) continue;
				best = t;
				hit = true;
				hitInfo.mCollider = box;
				hitInfo.mDistance = t;
				hitInfo.mPoint = origin + dir * t;
			}
			return hit;
		}
	}

	public class Collider : Component
	{
		bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set { mEnabled = value; }
		}

		public bool isTrigger { get; set; }
	}

	public class BoxCollider : Collider
	{
		Vector3 mCenter = Vector3.zero;
		Vector3 mSize = Vector3.one;

		public Vector3 center
		{
			get { return mCenter; }
			set { mCenter = value; }
		}

		public Vector3 size
		{
			get { return mSize; }
			set { mSize = value; }
		}

		// Slab test in the box's local space (its transform's position, rotation and scale);
		// t is the world distance along the unit direction.
		internal bool Intersect(Vector3 origin, Vector3 dir, out float t)
		{
			t = 0f;
			Transform tr = transform;
			Vector3 o = tr.InverseTransformPoint(origin);
			Vector3 d = tr.InverseTransformPoint(origin + dir) - o;
			Vector3 min = mCenter - Abs(mSize) * 0.5f;
			Vector3 max = mCenter + Abs(mSize) * 0.5f;
			double tMin = double.NegativeInfinity;
			double tMax = double.PositiveInfinity;
			if (!Slab(o.x, d.x, min.x, max.x, ref tMin, ref tMax)) return false;
			if (!Slab(o.y, d.y, min.y, max.y, ref tMin, ref tMax)) return false;
			if (!Slab(o.z, d.z, min.z, max.z, ref tMin, ref tMax)) return false;
			if (tMax < 0.0) return false;
			t = (float)Math.Max(0.0, tMin);
			return true;
		}

		static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
		}

		static bool Slab(float o, float d, float min, float max, ref double tMin, ref double tMax)
		{
			const float eps = 1e-5f;
			if (Math.Abs(d) < 1e-9f)
			{
				return o >= min - eps && o <= max + eps;
			}
			double t1 = (min - eps - o) / (double)d;
			double t2 = (max + eps - o) / (double)d;
			if (t1 > t2)
			{
				double tmp = t1;
				t1 = t2;
				t2 = tmp;
			}
			if (t1 > tMin) tMin = t1;
			if (t2 < tMax) tMax = t2;
			return tMin <= tMax;
		}
	}

	// An orthographic camera looking along +z over a 640x960 screen. ScreenPointToRay maps screen
	// pixel (sx, sy) to the ray starting at the camera's world position plus
	// ((sx - 320) / 480, (sy - 480) / 480, 0) * orthographicSize, direction (0, 0, 1).
	public class Camera : Behaviour
	{
		public float orthographicSize = 1f;

		public bool orthographic
		{
			get { return true; }
			set { }
		}

		// The first active enabled camera on an object tagged "MainCamera", else the first one.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Component c in Scene.AllComponents(true))
				{
					Camera cam = c as Camera;
					if (cam == null || !cam.enabled || cam.mDestroyed) continue;
					if (cam.gameObject.tag == "MainCamera") return cam;
					if (first == null) first = cam;
				}
				return first;
			}
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float half = Screen.height / 2f;
			Vector3 offset = new Vector3((position.x - Screen.width / 2f) / half, (position.y - half) / half, 0f) * orthographicSize;
			return new Ray(transform.position + offset, Vector3.forward);
		}
	}

	public class Renderer : Component
	{
		bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set { mEnabled = value; }
		}

		public Material material { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
	}

	public class MeshRenderer : Renderer
	{
	}

	// Records what would be played; no sound is made.
	public class AudioSource : Behaviour
	{
		float mVolume = 1f;
		bool mPlaying;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }

		public float volume
		{
			get { return mVolume; }
			set { mVolume = Mathf.Clamp01(value); }
		}

		public bool isPlaying { get { return mPlaying && clip != null; } }

		public void Play()
		{
			mPlaying = true;
		}

		public void Stop()
		{
			mPlaying = false;
		}
	}

	// Records the state asked for; nothing is animated.
	public class Animator : Behaviour
	{
		internal string mState;

		public void Play(string stateName)
		{
			mState = stateName;
		}
	}

	// The Java side of an Android phone is absent: every call is recorded in Calls as
	// "<object>.<method>(<args>)" and answers the default value (a new AndroidJavaObject for that type).
	public class AndroidJavaObject : IDisposable
	{
		public static readonly List<string> Calls = new List<string>();

		readonly string mName;

		public AndroidJavaObject(string className, params object[] args)
		{
			mName = className;
			Record("new " + className, args);
		}

		internal AndroidJavaObject(string name, bool silent)
		{
			mName = name;
		}

		static string Format(object[] args)
		{
			StringBuilder sb = new StringBuilder();
			if (args == null) return string.Empty;
			for (int i = 0; i < args.Length; i++)
			{
				if (i > 0) sb.Append(", ");
				sb.Append(args[i] == null ? "null" : args[i].ToString());
			}
			return sb.ToString();
		}

		static void Record(string what, object[] args)
		{
			lock (Calls)
			{
				Calls.Add(what + "(" + Format(args) + ")");
			}
		}

		T Answer<T>(string what)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(what, true);
			return default(T);
		}

		public void Call(string methodName, params object[] args)
		{
			Record(mName + "." + methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			Record(mName + "." + methodName, args);
			return Answer<T>(mName + "." + methodName + "()");
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Record(mName + "." + methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			Record(mName + "." + methodName, args);
			return Answer<T>(mName + "." + methodName + "()");
		}

		public T GetStatic<T>(string fieldName)
		{
			Record(mName + ".GetStatic", new object[] { fieldName });
			return Answer<T>(mName + "." + fieldName);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true)
		{
		}
	}
}
