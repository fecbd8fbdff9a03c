// Stand-in for Unity's Android Java bridge (AndroidJavaClass, AndroidJavaObject). There is no Java
// VM here: each call logs the Java call the device would make. GetStatic<AndroidJavaObject> gives
// an object standing for the Java field's value (e.g. UnityPlayer.currentActivity); other
// GetStatic types give their default.
using System;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string description;

		internal AndroidJavaObject(string description)
		{
			this.description = description;
		}

		public T GetStatic<T>(string fieldName)
		{
			Host.Log("Java: " + description + "." + fieldName);
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(description + "." + fieldName);
			return default(T);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Host.Log("Java: " + description + "." + methodName + "(" + string.Join(", ", args.Select(Describe)) + ")");
		}

		public void Dispose()
		{
		}

		public override string ToString()
		{
			return description;
		}

		static string Describe(object arg)
		{
			return arg is string ? "\"" + arg + "\"" : arg == null ? "null" : arg.ToString();
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
