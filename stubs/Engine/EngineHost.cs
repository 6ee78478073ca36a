// Stands in for the engine's player loop: scene load, frames, lifecycle messages, coroutines, Instantiate and Destroy; driven by the start program and the tests.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<GameObject> s_PendingDestroy = new List<GameObject>();
		static readonly List<Action> s_NextFrame = new List<Action>();
		internal static bool s_Loaded;
		static int s_Frame;

		public static bool QuitRequested { get; internal set; }

		/// <summary>Awake then OnEnable for each behaviour of the active objects, in object creation order.</summary>
		public static void LoadScene()
		{
			s_Loaded = true;
			foreach (GameObject go in s_Objects.ToArray())
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && go.activeInHierarchy)
						AwakeAndEnable(b);
				}
			}
		}

		/// <summary>One frame: queued actions, pending Starts, Updates, coroutines, deferred destroys; then the input edges clear.</summary>
		public static void Frame(float dt)
		{
			++s_Frame;
			Time.s_DeltaTime = dt;

			Action[] actions = s_NextFrame.ToArray();
			s_NextFrame.Clear();
			foreach (Action action in actions)
				action();

			MonoBehaviour[] behaviours = s_Behaviours.ToArray();
			foreach (MonoBehaviour b in behaviours)
			{
				if (!b.m_Started && b.m_EnableSent)
				{
					b.m_Started = true;
					Call(b, Messages.Of(b).Start);
				}
			}
			foreach (MonoBehaviour b in behaviours)
			{
				if (b.m_Started && b.m_EnableSent)
					Call(b, Messages.Of(b).Update);
			}

			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done || c.m_LastStepFrame == s_Frame)
					continue;
				if (c.m_Wait > 0)
				{
					c.m_Wait -= dt;
					if (c.m_Wait > 1e-5f)
						continue;
				}
				Step(c);
			}
			s_Coroutines.RemoveAll(c => c.m_Done);

			while (s_PendingDestroy.Count > 0)
			{
				GameObject[] pending = s_PendingDestroy.ToArray();
				s_PendingDestroy.Clear();
				foreach (GameObject go in pending)
					DestroyNow(go);
			}

			Input.s_Down = false;
			Input.s_Up = false;
			Input.s_KeysUp.Clear();
		}

		public static void MouseDown(Vector3 screenPosition)
		{
			Input.s_Down = true;
			Input.s_Held = true;
			Input.s_MousePosition = screenPosition;
		}

		public static void MouseMove(Vector3 screenPosition)
		{
			Input.s_MousePosition = screenPosition;
		}

		public static void MouseUp(Vector3 screenPosition)
		{
			Input.s_Up = true;
			Input.s_Held = false;
			Input.s_MousePosition = screenPosition;
		}

		public static void KeyUp(KeyCode key)
		{
			Input.s_KeysUp.Add(key);
		}

		/// <summary>OnApplicationPause(!hasFocus), then OnApplicationFocus(hasFocus), to every active behaviour.</summary>
		public static void Focus(bool hasFocus)
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
			{
				Action<MonoBehaviour, bool> pause = Messages.Of(b).OnApplicationPause;
				if (pause != null && b.m_EnableSent)
					pause(b, !hasFocus);
			}
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
			{
				Action<MonoBehaviour, bool> focus = Messages.Of(b).OnApplicationFocus;
				if (focus != null && b.m_EnableSent)
					focus(b, hasFocus);
			}
		}

		/// <summary>OnApplicationQuit to every active behaviour.</summary>
		public static void Quit()
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
			{
				if (b.m_EnableSent)
					Call(b, Messages.Of(b).OnApplicationQuit);
			}
		}

		public static void RunNextFrame(Action action)
		{
			s_NextFrame.Add(action);
		}

		/// <summary>A fresh engine: every object is forgotten (and compares equal to null), as are pending actions, input and time.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components)
					c.m_Destroyed = true;
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_PendingDestroy.Clear();
			s_NextFrame.Clear();
			s_Loaded = false;
			s_Frame = 0;
			QuitRequested = false;
			Time.s_DeltaTime = 0;
			Input.s_Down = false;
			Input.s_Held = false;
			Input.s_Up = false;
			Input.s_MousePosition = Vector3.zero;
			Input.s_KeysUp.Clear();
			PoolExtensions.Clear();
		}

		static void Call(MonoBehaviour b, Action<MonoBehaviour> message)
		{
			if (message != null)
				message(b);
		}

		internal static void AwakeAndEnable(MonoBehaviour b)
		{
			if (!b.m_Awakened)
			{
				b.m_Awakened = true;
				Call(b, Messages.Of(b).Awake);
			}
			if (!b.m_EnableSent && b.m_GameObject.activeInHierarchy)
			{
				b.m_EnableSent = true;
				Call(b, Messages.Of(b).OnEnable);
			}
		}

		static void Disable(MonoBehaviour b)
		{
			if (b.m_EnableSent)
			{
				b.m_EnableSent = false;
				Call(b, Messages.Of(b).OnDisable);
			}
		}

		/// <summary>Sends OnEnable or OnDisable through the subtree when its activeInHierarchy changed.</summary>
		internal static void ActivityChanged(GameObject go, bool wasActive)
		{
			if (!s_Loaded || go.activeInHierarchy == wasActive)
				return;
			if (wasActive)
			{
				ForSubtree(go, Disable);
				foreach (Coroutine c in s_Coroutines)
				{
					if (!c.m_Owner.m_GameObject.activeInHierarchy)
						c.m_Done = true;
				}
			}
			else
			{
				Activate(go);
			}
		}

		static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy)
				return;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && go.activeInHierarchy)
					AwakeAndEnable(b);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				Activate(child.m_GameObject);
		}

		static void ForSubtree(GameObject go, Action<MonoBehaviour> action)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null)
					action(b);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				ForSubtree(child.m_GameObject, action);
		}

		/// <summary>Runs a coroutine to its next yield; WaitForSeconds sets the time to wait.</summary>
		internal static void Step(Coroutine c)
		{
			c.m_LastStepFrame = s_Frame;
			if (!c.m_Routine.MoveNext())
			{
				c.m_Done = true;
				return;
			}
			// Only WaitForSeconds sets a wait here. Any other yielded value, such as
			// WaitForEndOfFrame or a nested coroutine that Unity would wait on, resumes on the
			// next frame.
			WaitForSeconds wait = c.m_Routine.Current as WaitForSeconds;
			c.m_Wait = (wait != null) ? wait.m_Seconds : 0;
		}

		static void DestroyNow(GameObject go)
		{
			ForSubtree(go, Disable);
			ForSubtree(go, b =>
			{
				if (b.m_Awakened)
					Call(b, Messages.Of(b).OnDestroy);
			});
			Transform parent = go.transform.m_Parent;
			if (!ReferenceEquals(parent, null))
				parent.m_Children.Remove(go.transform);
			MarkDestroyed(go);
			s_Objects.RemoveAll(x => x.m_Destroyed);
			s_Behaviours.RemoveAll(x => x.m_Destroyed);
			foreach (Coroutine c in s_Coroutines)
			{
				if (c.m_Owner.m_Destroyed)
					c.m_Done = true;
			}
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_Destroyed = true;
			foreach (Component c in go.m_Components)
				c.m_Destroyed = true;
			foreach (Transform child in go.transform.m_Children)
				MarkDestroyed(child.m_GameObject);
		}

		/// <summary>Copies the object tree of source to a new root object named name + "(Clone)".</summary>
		internal static GameObject Clone(GameObject source)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> copies = new List<Component>();
			GameObject root = CopyTree(source, null, map, copies);
			root.name = source.name + "(Clone)";
			root.transform.m_LocalPosition = source.transform.position;

			foreach (Component copy in copies)
			{
				// Only fields typed as an engine Object are remapped, so arrays and lists of
				// objects keep pointing at the source tree. Unity's Instantiate remaps those as
				// well.
				foreach (FieldInfo field in ReferenceFields(copy.GetType()))
				{
					object value = field.GetValue(copy);
					Object mapped;
					if (value != null && map.TryGetValue((Object)value, out mapped))
						field.SetValue(copy, mapped);
				}
				MonoBehaviour b = copy as MonoBehaviour;
				if (b != null)
					s_Behaviours.Add(b);
			}
			Activate(root);
			return root;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> copies)
		{
			GameObject go = new GameObject(source.name);
			go.m_ActiveSelf = source.m_ActiveSelf;
			Transform t = go.transform;
			t.m_LocalPosition = source.transform.m_LocalPosition;
			t.m_LocalScale = source.transform.m_LocalScale;
			if (parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
			}
			map[source] = go;
			map[source.transform] = t;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform)
					continue;
				// MemberwiseClone copies every field, including private and non-serialized ones,
				// and the copy shares reference fields such as lists or events with the source.
				// Unity's Instantiate copies only serialized fields.
				Component copy = (Component)c.ShallowCopy();
				copy.m_GameObject = go;
				MonoBehaviour b = copy as MonoBehaviour;
				if (b != null)
				{
					b.m_Awakened = false;
					b.m_EnableSent = false;
					b.m_Started = false;
				}
				go.m_Components.Add(copy);
				map[c] = copy;
				copies.Add(copy);
			}
			foreach (Transform child in source.transform.m_Children)
				CopyTree(child.m_GameObject, t, map, copies);
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> s_ReferenceFields = new Dictionary<Type, FieldInfo[]>();

		/// <summary>The fields of a component type (below the engine's own bases) that hold objects; references inside the copied tree are pointed at their copies.</summary>
		static FieldInfo[] ReferenceFields(Type type)
		{
			FieldInfo[] fields;
			if (s_ReferenceFields.TryGetValue(type, out fields))
				return fields;
			List<FieldInfo> found = new List<FieldInfo>();
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (typeof(Object).IsAssignableFrom(f.FieldType))
						found.Add(f);
				}
			}
			fields = found.ToArray();
			s_ReferenceFields[type] = fields;
			return fields;
		}

		/// <summary>The lifecycle methods a behaviour type declares (private ones too), as delegates cached per type.</summary>
		sealed class Messages
		{
			/// <summary>
			/// Only these messages are bound, so LateUpdate, FixedUpdate and the other messages
			/// Unity sends are never called here.
			/// </summary>
			public Action<MonoBehaviour> Awake;
			public Action<MonoBehaviour> OnEnable;
			public Action<MonoBehaviour> Start;
			public Action<MonoBehaviour> Update;
			public Action<MonoBehaviour> OnDisable;
			public Action<MonoBehaviour> OnDestroy;
			public Action<MonoBehaviour> OnApplicationQuit;
			public Action<MonoBehaviour, bool> OnApplicationFocus;
			public Action<MonoBehaviour, bool> OnApplicationPause;

			static readonly Dictionary<Type, Messages> s_Cache = new Dictionary<Type, Messages>();

			public static Messages Of(MonoBehaviour b)
			{
				Type type = b.GetType();
				Messages m;
				if (s_Cache.TryGetValue(type, out m))
					return m;
				m = new Messages();
				m.Awake = Bind(type, "Awake");
				m.OnEnable = Bind(type, "OnEnable");
				m.Start = Bind(type, "Start");
				m.Update = Bind(type, "Update");
				m.OnDisable = Bind(type, "OnDisable");
				m.OnDestroy = Bind(type, "OnDestroy");
				m.OnApplicationQuit = Bind(type, "OnApplicationQuit");
				m.OnApplicationFocus = BindBool(type, "OnApplicationFocus");
				m.OnApplicationPause = BindBool(type, "OnApplicationPause");
				s_Cache[type] = m;
				return m;
			}

			/// <summary>The behaviours all derive straight from MonoBehaviour, so only the type's own methods count.</summary>
			static MethodInfo Find(Type type, string name, Type[] parameters)
			{
				// DeclaredOnly skips methods inherited from a base behaviour, which Unity would
				// call.
				return type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
			}

			static Action<MonoBehaviour> Bind(Type type, string name)
			{
				MethodInfo mi = Find(type, name, Type.EmptyTypes);
				if (mi == null)
					return null;
				MethodInfo open = typeof(Messages).GetMethod("Open", BindingFlags.Static | BindingFlags.NonPublic).MakeGenericMethod(mi.DeclaringType);
				return (Action<MonoBehaviour>)open.Invoke(null, new object[] { mi });
			}

			/// <summary>A message with a bool parameter, or without one (the bool is then dropped).</summary>
			static Action<MonoBehaviour, bool> BindBool(Type type, string name)
			{
				MethodInfo mi = Find(type, name, new Type[] { typeof(bool) });
				if (mi == null)
				{
					Action<MonoBehaviour> plain = Bind(type, name);
					if (plain == null)
						return null;
					return (b, value) => plain(b);
				}
				MethodInfo open = typeof(Messages).GetMethod("OpenBool", BindingFlags.Static | BindingFlags.NonPublic).MakeGenericMethod(mi.DeclaringType);
				return (Action<MonoBehaviour, bool>)open.Invoke(null, new object[] { mi });
			}

			static Action<MonoBehaviour> Open<T>(MethodInfo mi) where T : MonoBehaviour
			{
				Action<T> call = (Action<T>)mi.CreateDelegate(typeof(Action<T>));
				return b => call((T)b);
			}

			static Action<MonoBehaviour, bool> OpenBool<T>(MethodInfo mi) where T : MonoBehaviour
			{
				Action<T, bool> call = (Action<T, bool>)mi.CreateDelegate(typeof(Action<T, bool>));
				return (b, value) => call((T)b, value);
			}
		}
	}
}
