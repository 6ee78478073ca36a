// Stands in for UnityEngine.Object, GameObject, Component and MonoBehaviour: objects, components and their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 660, 661

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;

		public virtual string name { get; set; }

		/// <summary>Like the engine: a destroyed object compares equal to null.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null);
			bool bNull = ReferenceEquals(b, null);
			if (aNull && bNull)
				return true;
			if (bNull)
				return a.m_Destroyed;
			if (aNull)
				return b.m_Destroyed;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.m_Destroyed;
		}

		internal Object ShallowCopy()
		{
			return (Object)MemberwiseClone();
		}

		public static GameObject Instantiate(GameObject original)
		{
			return EngineHost.Clone(original);
		}

		/// <summary>Destroys at the end of the current frame.</summary>
		public static void Destroy(GameObject obj)
		{
			EngineHost.s_PendingDestroy.Add(obj);
		}

		public static T FindObjectOfType<T>() where T : Component
		{
			return (T)FindObjectOfType(typeof(T));
		}

		/// <summary>Searches the components of active objects only.</summary>
		public static Component FindObjectOfType(Type type)
		{
			foreach (GameObject go in EngineHost.s_Objects)
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_Components)
				{
					if (type.IsInstanceOfType(c))
						return c;
				}
			}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		readonly RectTransform m_Transform;

		public GameObject(string name)
		{
			this.name = name;
			// Every object gets a RectTransform here, where Unity gives ordinary objects a plain
			// Transform.
			m_Transform = new RectTransform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			EngineHost.s_Objects.Add(this);
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf)
					return false;
				Transform parent = m_Transform.m_Parent;
				return ReferenceEquals(parent, null) || parent.m_GameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (value == m_ActiveSelf)
				return;
			bool wasActive = activeInHierarchy;
			m_ActiveSelf = value;
			EngineHost.ActivityChanged(this, wasActive);
		}

		public T AddComponent<T>() where T : Component
		{
			T component = (T)Activator.CreateInstance(typeof(T), true);
			component.m_GameObject = this;
			m_Components.Add(component);
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null)
			{
				EngineHost.s_Behaviours.Add(behaviour);
				if (EngineHost.s_Loaded && activeInHierarchy)
					EngineHost.AwakeAndEnable(behaviour);
			}
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T)
					return (T)(object)c;
			}
			return default(T);
		}

		/// <summary>Finds an active object by name, or by a path such as "Root/Child/Grandchild".</summary>
		public static GameObject Find(string name)
		{
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in EngineHost.s_Objects)
			{
				if (go.name != parts[0] || !go.activeInHierarchy)
					continue;
				if (fromRoot && !ReferenceEquals(go.m_Transform.m_Parent, null))
					continue;
				Transform t = go.m_Transform;
				for (int i = 1; i < parts.Length && t != null; ++i)
				{
					Transform next = null;
					foreach (Transform child in t.m_Children)
					{
						if (child.name == parts[i] && child.m_GameObject.m_ActiveSelf)
						{
							next = child;
							break;
						}
					}
					t = next;
				}
				if (t != null)
					return t.m_GameObject;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject.transform; }
		}

		/// <summary>
		/// Only the getter is overridden, so setting a component's name writes the base property
		/// and leaves the GameObject's name unchanged. Unity renames the GameObject.
		/// </summary>
		public override string name
		{
			get { return m_GameObject.name; }
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool m_Awakened;
		internal bool m_EnableSent;
		internal bool m_Started;

		/// <summary>Runs the routine at once up to its first yield, then each frame after Update.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			if (!m_GameObject.activeInHierarchy)
			{
				Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return;
			}
			Coroutine coroutine = new Coroutine(this, routine);
			EngineHost.s_Coroutines.Add(coroutine);
			EngineHost.Step(coroutine);
		}
	}

	sealed class Coroutine
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal bool m_Done;
		internal float m_Wait;
		internal int m_LastStepFrame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Routine = routine;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The attribute is ignored: AddComponent here never adds the required component, which
		/// Unity does.
		/// </summary>
		public RequireComponent(Type requiredComponent)
		{
		}
	}

	public sealed class ExecuteInEditMode : Attribute
	{
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}
}
