// Stands in for UnityEngine.UI (Graphic, Text, Image, Button, Scrollbar, CanvasScaler), UnityEngine.Events and UnityEngine.Assertions.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> m_Listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			m_Listeners.Add(call);
		}

		public void Invoke()
		{
			foreach (UnityAction call in m_Listeners.ToArray())
				call();
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
		public readonly Material material = new Material();
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1;
	}

	public class Button : MonoBehaviour
	{
		public bool interactable = true;
		/// <summary>
		/// Nothing here raises onClick on a pointer click as Unity's Button does; only a direct
		/// Invoke runs the listeners.
		/// </summary>
		public readonly UnityEvent onClick = new UnityEvent();
	}

	public class Scrollbar : MonoBehaviour
	{
		public float value;
	}

	public class CanvasScaler : MonoBehaviour
	{
		public Vector2 referenceResolution = new Vector2(800, 600);
	}
}

namespace UnityEngine.Assertions
{
	/// <summary>Imported by the scripts; none of its checks is called.</summary>
	public static class Assert
	{
	}
}
