// Stands in for UnityEngine.AndroidJavaObject and AndroidJavaClass: there is no Java runtime here, so every use throws.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args)
		{
			throw NoJava(className);
		}

		internal static Exception NoJava(string className)
		{
			return new PlatformNotSupportedException("No Java runtime for " + className);
		}

		public void Call(string methodName, params object[] args)
		{
			throw NoJava(methodName);
		}

		public T GetStatic<T>(string fieldName)
		{
			throw NoJava(fieldName);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			throw NoJava(methodName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
