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
			return s_Down;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return s_Up;
		}

		public static bool GetMouseButton(int button)
		{
			return s_Held;
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return s_KeysUp.Contains(key);
		}
	}

	/// <summary>A 1080x1920 portrait screen of unknown dpi.</summary>
	public static class Screen
	{
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static float dpi { get { return 0; } }
	}

	/// <summary>An orthographic camera looking along +z.</summary>
	public sealed class Camera : Component
	{
		public bool orthographic;
		public float orthographicSize = 5;
		const float k_NearClipPlane = 0.3f;

		/// <summary>The first camera on an active object.</summary>
		public static Camera main
		{
			get { return FindObjectOfType<Camera>(); }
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

	public abstract class Collider2D : Component
	{
		public abstract bool OverlapPoint(Vector2 point);
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size;

		/// <summary>The box is centred on the world position, its size times the lossy scale.</summary>
		public override bool OverlapPoint(Vector2 point)
		{
			Vector2 centre = transform.position;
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
		/// <summary>The hit's collider is the first collider on an active object that contains the origin.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			RaycastHit2D hit = new RaycastHit2D();
			foreach (GameObject go in EngineHost.s_Objects)
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_Components)
				{
					Collider2D collider = c as Collider2D;
					if (collider != null && collider.OverlapPoint(origin))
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
		public readonly string text;

		public TextAsset(string text)
		{
			this.text = text;
		}
	}

	public static class Resources
	{
		/// <summary>Reads the file named path.* from the Resources folder beside the program.</summary>
		public static Object Load(string path)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
			return new TextAsset(File.ReadAllText(Directory.GetFiles(folder, path + ".*")[0]));
		}
	}

	public static class Application
	{
		/// <summary>Set by the host to the save folder, which it has made.</summary>
		public static string persistentDataPath;

		public static int targetFrameRate;

		public static void Quit()
		{
			EngineHost.QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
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
	}
}
