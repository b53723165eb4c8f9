// Stand-in for the Unity engine: Object, Component, Behaviour, MonoBehaviour, GameObject and Transform -
// the scene tree, components by type, activation, messages by name, Instantiate and Destroy.
// Our own code. The frame loop that drives the messages is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string mName = string.Empty;
		internal bool mDestroyed;
		internal bool mDestroyQueued;

		/// <summary>
		/// A destroyed object's name still reads and writes here; Unity throws a
		/// MissingReferenceException for that.
		/// </summary>
		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return mName; }
		internal virtual void SetName(string value) { mName = value ?? string.Empty; }

		// Unity's null: a destroyed object compares equal to null.
		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.mDestroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = ReferenceEquals(x, null);
			bool yNull = ReferenceEquals(y, null);
			if (xNull && yNull) return true;
			if (yNull) return x.mDestroyed;
			if (xNull) return y.mDestroyed;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override string ToString()
		{
			if (mDestroyed) return "null";
			return name + " (" + GetType().FullName + ")";
		}

		// Destroyed at the end of the frame (the current one when called from a frame, else the next).
		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
				return;
			}
			Scene.QueueDestroy(obj);
		}

		// No level is ever unloaded here, so this only records the wish.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			// Any GameObject is flagged here, child or root; Unity applies this only to root
			// objects and warns for the others.
			if (go != null) go.mDontDestroy = true;
		}

		// The scene's components (or GameObjects) of that type on active objects, in tree order.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			if (type == typeof(GameObject))
			{
				foreach (Component c in Scene.AllComponents(true))
				{
					if (c is Transform) found.Add(c.gameObject);
				}
				return found.ToArray();
			}
			foreach (Component c in Scene.AllComponents(true))
			{
				if (!c.mDestroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		// Clones a GameObject (with its whole tree), or the GameObject of a component and returns the
		// matching component of the clone. Other objects (textures, text) are copied member by member.
		public static Object Instantiate(Object original)
		{
			if (IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject;
			if (go == null && original is Component) go = ((Component)original).gameObject;
			if (go == null)
			{
				// MemberwiseClone shares any arrays and lists with the original; Unity copies an
				// asset through serialization, so such collections are separate there.
				Object copy = (Object)original.MemberwiseClone();
				copy.mDestroyed = false;
				copy.mDestroyQueued = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map;
			GameObject clone = Cloner.Clone(go, out map);
			if (original is GameObject) return clone;
			object mapped;
			return map.TryGetValue(original, out mapped) ? (Object)mapped : null;
		}
	}

	public class Component : Object
	{
		// Set while a component is being constructed, so a constructor may already see its GameObject.
		[ThreadStatic] internal static GameObject sConstructing;

		internal GameObject mGameObject;
		internal bool mAwoken;
		internal bool mStarted;
		internal bool mEnableSent;

		public Component()
		{
			mGameObject = sConstructing;
		}

		internal override string GetName() { return mGameObject != null ? mGameObject.name : base.GetName(); }
		internal override void SetName(string value)
		{
			if (mGameObject != null) mGameObject.name = value;
			else base.SetName(value);
		}

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject != null ? mGameObject.transform : null; } }

		public string tag
		{
			get { return mGameObject.tag; }
			set { mGameObject.tag = value; }
		}

		public bool CompareTag(string tag) { return mGameObject.tag == tag; }

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { mGameObject.SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { mGameObject.SendMessage(methodName, value, options); }

		// Whether the frame loop treats this component as running (scene, active, enabled, alive).
		internal bool IsRunning
		{
			get
			{
				if (mDestroyed || mGameObject == null || mGameObject.mDestroyed) return false;
				if (!mGameObject.mInScene || !mGameObject.mActiveCached) return false;
				Behaviour b = this as Behaviour;
				return b == null || b.enabled;
			}
		}
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				GameObject go = mGameObject;
				if (go == null || !go.mInScene || !go.mActiveCached || !mAwoken || mDestroyed) return;
				if (value && !mEnableSent)
				{
					mEnableSent = true;
					Messages.Send(this, "OnEnable");
				}
				else if (!value && mEnableSent)
				{
					mEnableSent = false;
					Messages.Send(this, "OnDisable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message)
		{
			Debug.Log(message);
		}

		// Calls the method of that name (any access, the most derived one) after the delay, in seconds.
		public void Invoke(string methodName, float time)
		{
			if (Messages.Find(GetType(), methodName, 0) == null)
			{
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			Scene.AddInvoke(this, methodName, time);
		}

		public void CancelInvoke()
		{
			Scene.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Scene.CancelInvoke(this, methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return Scene.IsInvoking(this, methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: the routine is null.");
				return null;
			}
			if (mGameObject == null || !mGameObject.mInScene || !mGameObject.activeInHierarchy || mDestroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Scene.StartCoroutine(this, routine);
		}

	}

	public sealed class GameObject : Object
	{
		internal Transform mTransform;
		internal readonly List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true;
		// activeInHierarchy as last announced to the components (scene objects only).
		internal bool mActiveCached;
		// false for prefabs (views loaded from Resources, placeholders): they never get messages.
		internal bool mInScene;
		internal bool mDontDestroy;
		int mLayer;
		string mTag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			Init(name);
			mInScene = true;
			mActiveCached = true;
			Scene.AddRoot(this);
		}

		internal GameObject(string name, bool inScene)
		{
			Init(name);
			mInScene = inScene;
		}

		void Init(string name)
		{
			this.name = name;
			Component.sConstructing = this;
			try
			{
				mTransform = new Transform();
			}
			finally
			{
				Component.sConstructing = null;
			}
			mComponents.Add(mTransform);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }

		public int layer
		{
			get { return mLayer; }
			set
			{
				if (value < 0 || value > 31)
				{
					Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
					return;
				}
				mLayer = value;
			}
		}

		public string tag
		{
			get { return mTag; }
			// Any string is accepted here, with null or empty becoming Untagged; Unity throws for
			// a tag not defined in its tag list.
			set { mTag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		/// <summary>
		/// A tag that is not defined just gives false here; Unity reports an error for it.
		/// </summary>
		public bool CompareTag(string tag) { return mTag == tag; }

		public bool activeSelf { get { return mActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!mActiveSelf) return false;
				Transform p = mTransform.mParent;
				return p == null || p.mGameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (mDestroyed || mActiveSelf == value) return;
			mActiveSelf = value;
			Transform p = mTransform.mParent;
			Scene.Refresh(this, p == null || p.mGameObject.mActiveCached);
		}

		// --- components

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + componentType);
				return null;
			}
			if (componentType == typeof(Transform))
			{
				Debug.LogError("Can't add component 'Transform' because one is already there.");
				return null;
			}
			// No attributes such as RequireComponent or DisallowMultipleComponent are looked at
			// here; Unity adds the required components first and refuses a second disallowed one.
			Component c = CreateComponent(componentType);
			if (c != null && mInScene && mActiveCached)
			{
				Scene.Activate(c);
			}
			return c;
		}

		// Makes and attaches the component without sending any message.
		internal Component CreateComponent(Type type)
		{
			GameObject saved = Component.sConstructing;
			Component.sConstructing = this;
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			finally
			{
				Component.sConstructing = saved;
			}
			c.mGameObject = this;
			mComponents.Add(c);
			return c;
		}

		public T GetComponent<T>()
		{
			for (int i = 0; i < mComponents.Count; i++)
			{
				if (mComponents[i] is T) return (T)(object)mComponents[i];
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			for (int i = 0; i < mComponents.Count; i++)
			{
				if (type.IsInstanceOfType(mComponents[i])) return mComponents[i];
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			for (int i = 0; i < mComponents.Count; i++)
			{
				if (mComponents[i] is T) list.Add((T)(object)mComponents[i]);
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(this, includeInactive, list);
			return list.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			for (int i = 0; i < go.mComponents.Count; i++)
			{
				if (go.mComponents[i] is T) list.Add((T)(object)go.mComponents[i]);
			}
			List<Transform> children = go.mTransform.mChildren;
			for (int i = 0; i < children.Count; i++)
			{
				CollectInChildren(children[i].mGameObject, includeInactive, list);
			}
		}

		// --- messages

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		// Calls the method of that name on every component of this object (not when it is inactive).
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (!mDestroyed && activeInHierarchy)
			{
				Component[] comps = mComponents.ToArray();
				for (int i = 0; i < comps.Length; i++)
				{
					if (comps[i].mDestroyed) continue;
					if (Messages.SendWithValue(comps[i], methodName, value)) received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// An active scene object by name, or by path from a root ("a/b/c").
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			string trimmed = name.TrimStart('/');
			foreach (GameObject root in Scene.RootList())
			{
				if (!root.mActiveCached) continue;
				if (trimmed.IndexOf('/') >= 0)
				{
					int slash = trimmed.IndexOf('/');
					if (root.name != trimmed.Substring(0, slash)) continue;
					Transform t = root.mTransform.Find(trimmed.Substring(slash + 1));
					if (t != null && t.mGameObject.activeInHierarchy) return t.mGameObject;
					continue;
				}
				GameObject found = FindActive(root, trimmed);
				if (found != null) return found;
			}
			return null;
		}

		static GameObject FindActive(GameObject go, string name)
		{
			if (!go.mActiveCached) return null;
			if (go.name == name) return go;
			List<Transform> children = go.mTransform.mChildren;
			for (int i = 0; i < children.Count; i++)
			{
				GameObject found = FindActive(children[i].mGameObject, name);
				if (found != null) return found;
			}
			return null;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();
		Vector3 mLocalPosition = Vector3.zero;
		Quaternion mLocalRotation = Quaternion.identity;
		Vector3 mLocalScale = Vector3.one;

		internal Transform()
		{
		}

		// --- hierarchy

		// Setting the parent keeps the world position, rotation and scale, as Unity's does; the child
		// goes last.
		public Transform parent
		{
			get { return mParent; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				Vector3 s = lossyScale;
				SetParentKeepLocal(value);
				position = p;
				rotation = r;
				Vector3 ps = mParent == null ? Vector3.one : mParent.lossyScale;
				mLocalScale = new Vector3(s.x * Inv(ps.x), s.y * Inv(ps.y), s.z * Inv(ps.z));
			}
		}

		internal void SetParentKeepLocal(Transform value)
		{
			if (value == mParent) return;
			for (Transform t = value; t != null; t = t.mParent)
			{
				if (t == this)
				{
					Debug.LogError("Cannot make '" + name + "' a child of itself or of its own child.");
					return;
				}
			}
			GameObject go = mGameObject;
			if (value != null && value.mGameObject.mInScene != go.mInScene)
			{
				Debug.LogError("Setting the parent of a transform across a prefab and the scene is not allowed ('" + name + "').");
				return;
			}
			if (mParent != null) mParent.mChildren.Remove(this);
			else Scene.RemoveRoot(go);
			mParent = value;
			if (value != null) value.mChildren.Add(this);
			else if (go.mInScene && !go.mDestroyed) Scene.AddRoot(go);
			Scene.Refresh(go, value == null || value.mGameObject.mActiveCached);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.mParent != null) t = t.mParent;
				return t;
			}
		}

		public int childCount { get { return mChildren.Count; } }

		public int GetChildCount()
		{
			return mChildren.Count;
		}

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= mChildren.Count)
			{
				throw new UnityException("Transform child out of bounds");
			}
			return mChildren[index];
		}

		// A descendant by path of names ("a/b/c"), inactive ones included; null when absent.
		public Transform Find(string name)
		{
			if (name == null) return null;
			Transform t = this;
			string[] parts = name.Split('/');
			for (int p = 0; p < parts.Length && t != null; p++)
			{
				if (parts[p].Length == 0) continue;
				Transform next = null;
				for (int i = 0; i < t.mChildren.Count; i++)
				{
					if (t.mChildren[i].name == parts[p])
					{
						next = t.mChildren[i];
						break;
					}
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public IEnumerator GetEnumerator()
		{
			// The children are copied first, so a foreach here is unaffected by reparenting during
			// the loop; Unity's enumerator reads the live child list by index.
			return mChildren.ToArray().GetEnumerator();
		}

		// --- local values

		public Vector3 localPosition
		{
			get { return mLocalPosition; }
			set { mLocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return mLocalRotation; }
			set { mLocalRotation = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return mLocalRotation.eulerAngles; }
			set { mLocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 localScale
		{
			get { return mLocalScale; }
			set { mLocalScale = value; }
		}

		// --- world values (through every parent's position, rotation and scale)

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = mLocalRotation * Vector3.Scale(mLocalScale, p) + mLocalPosition;
			return mParent == null ? v : mParent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = mParent == null ? p : mParent.InverseTransformPoint(p);
			v = Quaternion.Inverse(mLocalRotation) * (v - mLocalPosition);
			return new Vector3(Inv(mLocalScale.x) * v.x, Inv(mLocalScale.y) * v.y, Inv(mLocalScale.z) * v.z);
		}

		static float Inv(float s)
		{
			return Math.Abs(s) < 1e-12f ? 0f : 1f / s;
		}

		// Turns the object so that its forward axis points at the target (world up stays up).
		public void LookAt(Transform target)
		{
			if (target != null) LookAt(target.position);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude < 1e-12f) return;
			rotation = Quaternion.LookRotation(dir, Vector3.up);
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}
}
