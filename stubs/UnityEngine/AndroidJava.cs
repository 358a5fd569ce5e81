// Stand-in for the Unity engine (not rebuilt): the Java bridge. Calls go to the stand-in registered for the Java
// class name with Host.RegisterJavaClass; a Java object it returns comes back wrapped as an AndroidJavaObject.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal IJavaObject m_Object;
		internal string m_ClassName;

		internal AndroidJavaObject(IJavaObject obj, string className)
		{
			m_Object = obj;
			m_ClassName = className;
		}

		public void Call(string methodName, params object[] args)
		{
			m_Object.Call(methodName, args ?? new object[0]);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Convert<T>(m_Object.Call(methodName, args ?? new object[0]));
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Statics().Call(methodName, args ?? new object[0]);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Convert<T>(Statics().Call(methodName, args ?? new object[0]));
		}

		IJavaObject Statics()
		{
			IJavaObject statics;
			if (m_ClassName == null || !Host.s_JavaClasses.TryGetValue(m_ClassName, out statics))
				throw new Exception("java.lang.ClassNotFoundException: " + m_ClassName);
			return statics;
		}

		static T Convert<T>(object result)
		{
			if (result == null) return default(T);
			IJavaObject j = result as IJavaObject;
			// A returned object has no class name here, so its CallStatic throws; in Unity it
			// reaches the object's class.
			if (j != null && typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(j, null);
			if (result is T) return (T)result;
			return (T)System.Convert.ChangeType(result, typeof(T));
		}

		/// <summary>
		/// Releases nothing here; in Unity it frees the Java object's reference.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(null, className)
		{
			IJavaObject statics;
			if (!Host.s_JavaClasses.TryGetValue(className, out statics))
				throw new Exception("java.lang.ClassNotFoundException: " + className);
			m_Object = statics;
		}
	}
}
