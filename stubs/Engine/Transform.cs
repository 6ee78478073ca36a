// Stands in for UnityEngine.Transform and RectTransform: the object hierarchy and positions (no rotation maths).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition;
		internal Vector3 m_LocalScale = Vector3.one;

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Quaternion localRotation { get; set; }

		public Vector3 lossyScale
		{
			get { return ReferenceEquals(m_Parent, null) ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		/// <summary>World position: the parents' positions and scales applied to the local position.</summary>
		public Vector3 position
		{
			get
			{
				if (ReferenceEquals(m_Parent, null))
					return m_LocalPosition;
				// localRotation is never applied, unlike Unity, whose world position also turns
				// with the parents' rotations.
				return m_Parent.position + Vector3.Scale(m_Parent.lossyScale, m_LocalPosition);
			}
			set
			{
				if (ReferenceEquals(m_Parent, null))
				{
					m_LocalPosition = value;
					return;
				}
				m_LocalPosition = Divide(value - m_Parent.position, m_Parent.lossyScale);
			}
		}

		static Vector3 Divide(Vector3 v, Vector3 scale)
		{
			return new Vector3(scale.x != 0 ? v.x / scale.x : 0, scale.y != 0 ? v.y / scale.y : 0, scale.z != 0 ? v.z / scale.z : 0);
		}

		/// <summary>Setting it keeps the world position and scale.</summary>
		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, null) ? ReferenceEquals(m_Parent, null) : ReferenceEquals(parent, m_Parent))
				return;
			Vector3 worldPosition = position;
			Vector3 worldScale = lossyScale;
			bool wasActive = m_GameObject.activeInHierarchy;
			if (!ReferenceEquals(m_Parent, null))
				m_Parent.m_Children.Remove(this);
			m_Parent = parent;
			if (!ReferenceEquals(parent, null))
				parent.m_Children.Add(this);
			if (worldPositionStays)
			{
				m_LocalScale = ReferenceEquals(parent, null) ? worldScale : Divide(worldScale, parent.lossyScale);
				position = worldPosition;
			}
			EngineHost.ActivityChanged(m_GameObject, wasActive);
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		/// <summary>Finds a child, inactive ones too, by name or by a path such as "Child/Grandchild".</summary>
		public Transform FindChild(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.m_Children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		public void Translate(Vector3 translation)
		{
			position += translation;
		}

		public IEnumerator GetEnumerator()
		{
			return m_Children.ToArray().GetEnumerator();
		}
	}

	public sealed class RectTransform : Transform
	{
		/// <summary>The local position's x and y.</summary>
		public Vector2 anchoredPosition
		{
			// Anchors and pivot are ignored here, whereas in Unity the anchored position is
			// measured from the anchor reference point.
			get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
			set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
		}
	}
}
