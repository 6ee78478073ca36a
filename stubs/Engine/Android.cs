// Stands in for UnityEngine.AndroidJavaObject and AndroidJavaClass: there is no Java runtime here, so every use throws.
using System;

namespace UnityEngine
{
	/// <summary>Making one throws, so its methods are never reached.</summary>
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className)
		{
			throw new PlatformNotSupportedException("No Java runtime for " + className);
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public T GetStatic<T>(string fieldName)
		{
			return default(T);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
