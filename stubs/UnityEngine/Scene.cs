// Stand-in for the Unity engine: the player loop's insides - the scene roots, messages by name
// through reflection, activation (Awake/OnEnable/OnDisable), Instantiate's deep copy, end-of-frame
// Destroy, coroutines (YieldInstruction, Coroutine, WaitForSeconds, AsyncOperation) and Invoke.
// Our own code; the host drives it through Engine.Step.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Each host Step advances the frame count and time. It then sends Start, Update and LateUpdate
	/// to the active components in tree order, resumes coroutines that are due, runs Invoke calls
	/// that are due and empties the destroy queue, so a Destroy takes effect only at the end of the
	/// frame. Messages finds methods by reflection and caches them per type and name. Refresh sends
	/// Awake and OnEnable, or OnDisable, when an object's activeInHierarchy changes, and Cloner
	/// builds Instantiate's copy before handing it to Refresh.
	/// </summary>
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float mSeconds;

		public WaitForSeconds(float seconds)
		{
			mSeconds = seconds;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool mDone;

		public bool isDone { get { return mDone; } }
		/// <summary>
		/// Progress is only ever 0 or 1 in this stub and jumps when mDone is set, whereas Unity's
		/// AsyncOperation.progress can report values in between.
		/// </summary>
		public float progress { get { return mDone ? 1f : 0f; } }
	}

	// A running coroutine: a stack of iterators (a yielded IEnumerator runs nested) and what it waits for.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal int mResumeFrame;
		internal double mResumeTime;
		internal object mWaitFor;
		internal bool mDone;

		internal Coroutine()
		{
		}
	}

	// Finds and calls message methods: by name on the runtime type, any access, and only the most
	// derived declaration (a base class's method of the same name is hidden by the derived one).
	static class Messages
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> sCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		static readonly MethodInfo[] sNone = new MethodInfo[0];

		static bool IsEngineBase(Type t)
		{
			return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
		}

		internal static MethodInfo[] Candidates(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!sCache.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				sCache[type] = byName;
			}
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found)) return found;
			found = sNone;
			for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
			{
				List<MethodInfo> level = new List<MethodInfo>();
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition) level.Add(m);
				}
				if (level.Count > 0)
				{
					found = level.ToArray();
					break;
				}
			}
			byName[name] = found;
			return found;
		}

		internal static MethodInfo Find(Type type, string name, int paramCount)
		{
			foreach (MethodInfo m in Candidates(type, name))
			{
				if (m.GetParameters().Length == paramCount) return m;
			}
			return null;
		}

		// Sends a parameterless message; true when the component has it.
		internal static bool Send(Component c, string name)
		{
			MethodInfo m = Find(c.GetType(), name, 0);
			if (m == null) return false;
			Call(c, m, null);
			return true;
		}

		// Sends a message with one value: to a one-parameter method that takes it, else to a
		// parameterless one (Unity drops the value then).
		internal static bool SendWithValue(Component c, string name, object value)
		{
			MethodInfo[] all = Candidates(c.GetType(), name);
			if (all.Length == 0) return false;
			MethodInfo none = null;
			MethodInfo one = null;
			foreach (MethodInfo m in all)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					none = m;
				}
				else if (ps.Length == 1)
				{
					Type pt = ps[0].ParameterType;
					bool fits = value == null ? (!pt.IsValueType || Nullable.GetUnderlyingType(pt) != null) : pt.IsInstanceOfType(value);
					if (fits || one == null) one = m;
				}
			}
			if (one != null && (value != null || none == null))
			{
				Type pt = one.GetParameters()[0].ParameterType;
				object arg = value;
				if (arg == null && pt.IsValueType)
				{
					arg = Activator.CreateInstance(pt);
				}
				else if (arg != null && !pt.IsInstanceOfType(arg))
				{
					if (none != null)
					{
						Call(c, none, null);
						return true;
					}
					try
					{
						arg = Convert.ChangeType(arg, pt);
					}
					catch (Exception)
					{
						Debug.LogError("SendMessage " + name + ": " + c.GetType().Name + " cannot take a " + value.GetType().Name);
						return false;
					}
				}
				Call(c, one, new object[] { arg });
				return true;
			}
			if (none != null)
			{
				Call(c, none, null);
				return true;
			}
			return false;
		}

		// Calls the method; an exception is logged and the frame goes on, as in Unity.
		// A method returning IEnumerator (an IEnumerator Start) runs as a coroutine.
		internal static void Call(Component c, MethodInfo m, object[] args)
		{
			object result;
			try
			{
				result = m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return;
			}
			IEnumerator routine = result as IEnumerator;
			MonoBehaviour mb = c as MonoBehaviour;
			if (routine != null && mb != null)
			{
				mb.StartCoroutine(routine);
			}
		}
	}

	// Instantiate's copy: the whole tree, every component with its instance fields. References into
	// the source tree point into the clone; arrays and List<T> are copied, [Serializable] classes are
	// copied member by member; other collections and delegates keep the clone's own (constructor)
	// value; anything else (assets, objects outside the tree, plain class instances) is shared.
	static class Cloner
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly object Keep = new object();

		internal static GameObject Clone(GameObject source, out Dictionary<object, object> map)
		{
			map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(source, null, map, pairs);
			root.name = source.name + "(Clone)";
			Dictionary<object, object> seen = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				CopyFields(p.Key, p.Value, p.Key.GetType(), typeof(Component), map, seen);
			}
			Scene.AddRoot(root);
			Scene.Refresh(root, true);
			return root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.name, true);
			go.mActiveSelf = src.mActiveSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			Transform st = src.transform;
			Transform t = go.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (parent != null)
			{
				t.mParent = parent;
				parent.mChildren.Add(t);
			}
			map[src] = go;
			map[st] = t;
			foreach (Component c in src.mComponents.ToArray())
			{
				if (c is Transform || c.mDestroyed) continue;
				Component copy = go.CreateComponent(c.GetType());
				if (copy == null) continue;
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in st.mChildren.ToArray())
			{
				CloneTree(child.mGameObject, t, map, pairs);
			}
			return go;
		}

		static void CopyFields(object from, object to, Type type, Type stop, Dictionary<object, object> map, Dictionary<object, object> seen)
		{
			for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
			{
				// Every instance field not marked [NonSerialized] is copied, private ones
				// included. Unity's Instantiate carries over only serialized fields (public or
				// [SerializeField]), so here a private field takes the source's value where Unity
				// would leave the clone's own initial value.
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
					object v = CopyValue(f.GetValue(from), map, seen);
					if (v == Keep) continue;
					f.SetValue(to, v);
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map, Dictionary<object, object> seen)
		{
			if (v == null) return null;
			Object uo = v as Object;
			if (!ReferenceEquals(uo, null))
			{
				object mapped;
				return map.TryGetValue(uo, out mapped) ? mapped : uo;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || t.IsValueType || v is string) return v;
			if (v is Delegate) return Keep;
			object done;
			if (seen.TryGetValue(v, out done)) return done;
			Array arr = v as Array;
			if (arr != null)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
				seen[v] = copy;
				for (int i = 0; i < arr.Length; i++)
				{
					object e = CopyValue(arr.GetValue(i), map, seen);
					copy.SetValue(e == Keep ? null : e, i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)v;
				IList copy = (IList)Activator.CreateInstance(t);
				seen[v] = copy;
				foreach (object item in src)
				{
					object e = CopyValue(item, map, seen);
					copy.Add(e == Keep ? null : e);
				}
				return copy;
			}
			if (v is IEnumerable) return Keep;
			if ((t.Attributes & TypeAttributes.Serializable) != 0 && t.Namespace != "System" && !(t.Namespace ?? string.Empty).StartsWith("System."))
			{
				object copy = RuntimeHelpers.GetUninitializedObject(t);
				seen[v] = copy;
				CopyFields(v, copy, t, typeof(object), map, seen);
				return copy;
			}
			return v;
		}
	}

	// The scene and the frame loop's state.
	static class Scene
	{
		sealed class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public double due;
			public int minFrame;
			public long order;
		}

		static readonly List<GameObject> sRoots = new List<GameObject>();
		static readonly List<Object> sDestroyQueue = new List<Object>();
		static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> sInvokes = new List<InvokeEntry>();
		static long sInvokeOrder;

		internal static int sFrame;
		internal static double sTime;
		internal static float sDeltaTime;
		internal static bool sInStep;
		internal static bool sQuitSent;

		internal static void AddRoot(GameObject go)
		{
			if (!sRoots.Contains(go)) sRoots.Add(go);
		}

		internal static void RemoveRoot(GameObject go)
		{
			sRoots.Remove(go);
		}

		internal static List<GameObject> RootList()
		{
			List<GameObject> live = new List<GameObject>();
			foreach (GameObject go in sRoots)
			{
				if (!go.mDestroyed) live.Add(go);
			}
			return live;
		}

		// Every scene component in tree order (only active objects when activeOnly).
		internal static List<Component> AllComponents(bool activeOnly)
		{
			List<Component> list = new List<Component>();
			foreach (GameObject root in RootList()) Collect(root, activeOnly, list);
			return list;
		}

		static void Collect(GameObject go, bool activeOnly, List<Component> list)
		{
			if (go.mDestroyed || (activeOnly && !go.mActiveCached)) return;
			list.AddRange(go.mComponents);
			foreach (Transform child in go.transform.mChildren) Collect(child.mGameObject, activeOnly, list);
		}

		// --- activation

		// Brings the announced activeInHierarchy of a subtree up to date, sending Awake/OnEnable to
		// objects that became active and OnDisable to those that stopped (their coroutines stop).
		internal static void Refresh(GameObject go, bool parentActive)
		{
			bool now = go.mActiveSelf && parentActive && !go.mDestroyed;
			if (now != go.mActiveCached)
			{
				go.mActiveCached = now;
				if (go.mInScene)
				{
					foreach (Component c in go.mComponents.ToArray())
					{
						if (c.mDestroyed) continue;
						if (!go.mActiveCached) break;
						if (now) Activate(c);
					}
					if (!now)
					{
						foreach (Component c in go.mComponents.ToArray()) Deactivate(c);
					}
				}
			}
			foreach (Transform child in go.transform.mChildren.ToArray())
			{
				Refresh(child.mGameObject, go.mActiveCached);
			}
		}

		internal static void Activate(Component c)
		{
			if (!c.mAwoken)
			{
				c.mAwoken = true;
				Messages.Send(c, "Awake");
			}
			Behaviour b = c as Behaviour;
			if (!c.mDestroyed && !c.mEnableSent && (b == null || b.enabled) && c.mGameObject.mActiveCached)
			{
				c.mEnableSent = true;
				Messages.Send(c, "OnEnable");
			}
		}

		static void Deactivate(Component c)
		{
			if (c.mEnableSent)
			{
				c.mEnableSent = false;
				Messages.Send(c, "OnDisable");
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) StopCoroutines(mb);
		}

		// --- destroy

		internal static void QueueDestroy(Object obj)
		{
			if (obj.mDestroyQueued) return;
			GameObject go = obj as GameObject;
			if (go != null && !go.mInScene || obj is Component && !((Component)obj).mGameObject.mInScene)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			obj.mDestroyQueued = true;
			sDestroyQueue.Add(obj);
		}

		internal static void FlushDestroyQueue()
		{
			while (sDestroyQueue.Count > 0)
			{
				Object[] batch = sDestroyQueue.ToArray();
				sDestroyQueue.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.mDestroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				Transform t = go.transform;
				if (t.mParent != null) t.mParent.mChildren.Remove(t);
				else RemoveRoot(go);
				DestroyTree(go);
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				DestroyComponent(c);
				c.mGameObject.mComponents.Remove(c);
				return;
			}
			obj.mDestroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.mChildren.ToArray()) DestroyTree(child.mGameObject);
			foreach (Component c in go.mComponents.ToArray()) DestroyComponent(c);
			go.mActiveCached = false;
			go.mDestroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.mDestroyed) return;
			if (c.mGameObject.mInScene)
			{
				Deactivate(c);
				if (c.mAwoken) Messages.Send(c, "OnDestroy");
			}
			c.mDestroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				StopCoroutines(mb);
				CancelInvoke(mb, null);
			}
		}

		// --- invoke

		internal static void AddInvoke(MonoBehaviour target, string method, float delay)
		{
			InvokeEntry e = new InvokeEntry();
			e.target = target;
			e.method = method;
			e.due = sTime + Math.Max(0f, delay);
			e.minFrame = sFrame + 1;
			e.order = sInvokeOrder++;
			sInvokes.Add(e);
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			sInvokes.RemoveAll(e => e.target == (object)target && (method == null || e.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return sInvokes.Exists(e => e.target == (object)target && e.method == method);
		}

		static void RunInvokes()
		{
			List<InvokeEntry> due = sInvokes.FindAll(e => sFrame >= e.minFrame && sTime + 1e-6 >= e.due);
			due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.order.CompareTo(b.order));
			foreach (InvokeEntry e in due)
			{
				if (!sInvokes.Remove(e)) continue;
				if (e.target.mDestroyed) continue;
				MethodInfo m = Messages.Find(e.target.GetType(), e.method, 0);
				if (m != null) Messages.Call(e.target, m, null);
			}
		}

		// --- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.mOwner = owner;
			co.mStack.Push(routine);
			Advance(co);
			if (!co.mDone) sCoroutines.Add(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in sCoroutines)
			{
				if (co.mOwner == (object)owner) co.mDone = true;
			}
			sCoroutines.RemoveAll(co => co.mDone);
		}

		// Runs the coroutine until its next yield, and records what that yield waits for.
		static void Advance(Coroutine co)
		{
			while (true)
			{
				if (co.mStack.Count == 0)
				{
					co.mDone = true;
					return;
				}
				IEnumerator top = co.mStack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.mDone = true;
					return;
				}
				if (co.mDone) return;
				if (!more)
				{
					co.mStack.Pop();
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					co.mStack.Push(nested);
					continue;
				}
				co.mResumeFrame = sFrame + 1;
				co.mResumeTime = 0;
				co.mWaitFor = null;
				WaitForSeconds wait = y as WaitForSeconds;
				if (wait != null)
				{
					co.mResumeTime = sTime + wait.mSeconds;
				}
				else if (y is WWW || y is AsyncOperation || y is Coroutine)
				{
					co.mWaitFor = y;
				}
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			if (sFrame < co.mResumeFrame || sTime + 1e-6 < co.mResumeTime) return false;
			object w = co.mWaitFor;
			if (w == null) return true;
			WWW www = w as WWW;
			if (www != null) return www.isDone;
			AsyncOperation op = w as AsyncOperation;
			if (op != null) return op.isDone;
			Coroutine other = w as Coroutine;
			return other == null || other.mDone;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in sCoroutines.ToArray())
			{
				if (co.mDone) continue;
				if (co.mOwner.mDestroyed)
				{
					co.mDone = true;
					continue;
				}
				if (Ready(co)) Advance(co);
			}
			sCoroutines.RemoveAll(co => co.mDone);
		}

		// --- the frame

		internal static void Step(float deltaTime)
		{
			sInStep = true;
			try
			{
				sFrame++;
				sDeltaTime = deltaTime;
				sTime += deltaTime;
				List<Component> running = AllComponents(true);
				foreach (Component c in running)
				{
					if (!c.mStarted && c.IsRunning)
					{
						c.mStarted = true;
						Messages.Send(c, "Start");
					}
				}
				// No FixedUpdate is sent anywhere in this frame loop, unlike Unity, which calls it
				// on its fixed timestep.
				foreach (Component c in running)
				{
					if (c.mStarted && c.IsRunning) Messages.Send(c, "Update");
				}
				foreach (Component c in running)
				{
					if (c.mStarted && c.IsRunning) Messages.Send(c, "LateUpdate");
				}
				// Coroutines resume here, after LateUpdate. In Unity, yield null and
				// WaitForSeconds resume after Update and before LateUpdate.
				RunCoroutines();
				RunInvokes();
				FlushDestroyQueue();
				if (Application.sQuit && !sQuitSent) SendQuit();
			}
			finally
			{
				sInStep = false;
				Input.EndFrame();
			}
		}

		internal static void SendQuit()
		{
			sQuitSent = true;
			foreach (Component c in AllComponents(true))
			{
				if (!c.mDestroyed) Messages.Send(c, "OnApplicationQuit");
			}
		}

		internal static void Reset()
		{
			foreach (GameObject root in sRoots.ToArray()) MarkDestroyed(root);
			sRoots.Clear();
			sDestroyQueue.Clear();
			sCoroutines.Clear();
			sInvokes.Clear();
			sFrame = 0;
			sTime = 0;
			sDeltaTime = 0f;
			sQuitSent = false;
		}

		static void MarkDestroyed(GameObject go)
		{
			foreach (Transform child in go.transform.mChildren) MarkDestroyed(child.mGameObject);
			foreach (Component c in go.mComponents) c.mDestroyed = true;
			go.mActiveCached = false;
			go.mDestroyed = true;
		}
	}
}
