// Stands in for the engine's runtime services: Time, Input, Screen, Camera, Physics2D with box colliders, Resources, Application and Debug.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static float s_DeltaTime;

		public static float deltaTime
		{
			get { return s_DeltaTime; }
		}
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	/// <summary>Fed by EngineHost: button 0 is the mouse or the touch.</summary>
	public static class Input
	{
		internal static bool s_Down;
		internal static bool s_Held;
		internal static bool s_Up;
		internal static Vector3 s_MousePosition;
		internal static readonly System.Collections.Generic.HashSet<KeyCode> s_KeysUp = new System.Collections.Generic.HashSet<KeyCode>();

		public static Vector3 mousePosition
		{
			get { return s_MousePosition; }
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && s_Down;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && s_Up;
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && s_Held;
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return s_KeysUp.Contains(key);
		}
	}

	public static class Screen
	{
		internal static int s_Width = 1080;
		internal static int s_Height = 1920;
		internal static float s_Dpi = 0;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static float dpi { get { return s_Dpi; } }
	}

	/// <summary>An orthographic camera looking along +z.</summary>
	public sealed class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5;
		const float k_NearClipPlane = 0.3f;

		/// <summary>The first enabled camera on an active object.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.s_Objects)
				{
					if (go.m_Destroyed || !go.activeInHierarchy)
						continue;
					foreach (Component c in go.m_Components)
					{
						Camera camera = c as Camera;
						if (camera != null && camera.m_Enabled)
							return camera;
					}
				}
				return null;
			}
		}

		float UnitsPerPixel
		{
			get { return orthographicSize * 2 / Screen.height; }
		}

		/// <summary>The screen's centre is the camera's x,y; z is the distance in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 camera = transform.position;
			return new Vector3(
				camera.x + (position.x - Screen.width * 0.5f) * UnitsPerPixel,
				camera.y + (position.y - Screen.height * 0.5f) * UnitsPerPixel,
				camera.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 camera = transform.position;
			return new Vector3(
				(position.x - camera.x) / UnitsPerPixel + Screen.width * 0.5f,
				(position.y - camera.y) / UnitsPerPixel + Screen.height * 0.5f,
				position.z - camera.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, k_NearClipPlane)), new Vector3(0, 0, 1));
		}
	}

	public class Collider2D : Behaviour
	{
		public virtual bool OverlapPoint(Vector2 point)
		{
			return false;
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 offset;

		/// <summary>The box is centred on the world position plus the offset, its size times the lossy scale.</summary>
		public override bool OverlapPoint(Vector2 point)
		{
			Vector2 centre = (Vector2)transform.position + offset;
			Vector3 scale = transform.lossyScale;
			float halfWidth = Math.Abs(size.x * scale.x) * 0.5f;
			float halfHeight = Math.Abs(size.y * scale.y) * 0.5f;
			return Math.Abs(point.x - centre.x) <= halfWidth && Math.Abs(point.y - centre.y) <= halfHeight;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		/// <summary>The hit's collider is the first enabled collider on an active object that contains the origin.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			RaycastHit2D hit = new RaycastHit2D();
			foreach (GameObject go in EngineHost.s_Objects)
			{
				if (go.m_Destroyed || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_Components)
				{
					Collider2D collider = c as Collider2D;
					if (collider != null && collider.m_Enabled && collider.OverlapPoint(origin))
					{
						hit.collider = collider;
						return hit;
					}
				}
			}
			return hit;
		}
	}

	public class TextAsset : Object
	{
		readonly string m_Text;

		public TextAsset(string text)
		{
			m_Text = text;
		}

		public string text
		{
			get { return m_Text; }
		}
	}

	public static class Resources
	{
		/// <summary>Reads the file named name.* from the Resources folder beside the program; null if none.</summary>
		public static Object Load(string path)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string folder = Path.GetDirectoryName(full);
			if (!Directory.Exists(folder))
				return null;
			string[] files = Directory.GetFiles(folder, Path.GetFileName(full) + ".*");
			if (files.Length == 0)
				return null;
			TextAsset asset = new TextAsset(File.ReadAllText(files[0]));
			asset.name = Path.GetFileName(full);
			return asset;
		}
	}

	public static class Application
	{
		static string s_PersistentDataPath;

		/// <summary>Defaults to the folder "save" in the current directory; created on first use.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
					s_PersistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "save");
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
			set { s_PersistentDataPath = value; }
		}

		public static int targetFrameRate = -1;

		public static void Quit()
		{
			EngineHost.QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
		}

		internal static void ResetState()
		{
			s_PersistentDataPath = null;
			targetFrameRate = -1;
		}
	}

	public static class Debug
	{
		/// <summary>
		/// An exception prints as its type and message, one line on the console.
		/// </summary>
		public static void Log(object message)
		{
			Exception e = message as Exception;
			Console.WriteLine(e != null ? e.GetType().Name + ": " + e.Message : message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Console.WriteLine(format, args);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine(message);
		}
	}
}
