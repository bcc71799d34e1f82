// Stands in for UnityEngine.AndroidJavaObject and AndroidJavaClass, the bridge to Java on an Android device. No
// device can be had here: each call is logged and recorded in AndroidJavaObject.calls, and answers as an empty
// device would: an object result is another stand-in object named after the call, an array is empty, a number or
// bool is its default, a string is empty. A test may set another device's answer by method name in answers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>What was asked of the device, in order: "new Class(args)", "Class.method(args)", "Class.field".</summary>
		public static readonly List<string> calls = new List<string>();

		/// <summary>What the device answers to a method, by name, in place of the empty device's answer.</summary>
		public static readonly Dictionary<string, object> answers = new Dictionary<string, object>();

		static AndroidJavaObject() { Host.OnReset += () => { lock (calls) calls.Clear(); answers.Clear(); }; }

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			Record("new " + className + "(" + Join(args) + ")");
		}

		// An object handed back by a call, or a class: nothing is constructed on the device.
		private protected AndroidJavaObject(string className, Handle handle)
		{
			this.className = className;
		}

		private protected sealed class Handle { internal static readonly Handle Instance = new Handle(); }

		/// <summary>The Java class, or for a returned object the call that gave it.</summary>
		public string className { get; private set; }

		public void Call(string methodName, params object[] args) { Invoke(methodName, args); }

		public T Call<T>(string methodName, params object[] args)
		{
			string call = Invoke(methodName, args);
			object answer;
			return answers.TryGetValue(methodName, out answer) ? (T)answer : Answer<T>(call);
		}

		public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }

		public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(Invoke(methodName, args)); }

		public T Get<T>(string fieldName) { return Answer<T>(Field(fieldName)); }

		public T GetStatic<T>(string fieldName) { return Answer<T>(Field(fieldName)); }

		public void Dispose() { }

		public override string ToString() { return className; }

		string Invoke(string methodName, object[] args)
		{
			string text = className + "." + methodName + "(" + Join(args) + ")";
			Record(text);
			return text;
		}

		string Field(string fieldName)
		{
			string text = className + "." + fieldName;
			Record(text);
			return text;
		}

		static void Record(string text)
		{
			lock (calls) calls.Add(text);
			Debug.Log("[Android] " + text);
		}

		// What an empty device answers to a call of the given text.
		static T Answer<T>(string call)
		{
			Type t = typeof(T);
			if (typeof(AndroidJavaObject).IsAssignableFrom(t))
				return (T)(object)(t == typeof(AndroidJavaClass) ? new AndroidJavaClass(call) : new AndroidJavaObject(call, Handle.Instance));
			if (t.IsArray) return (T)(object)Array.CreateInstance(t.GetElementType(), 0);
			if (t == typeof(string)) return (T)(object)string.Empty;
			return default(T);
		}

		static string Join(object[] args)
		{
			if (args == null) return string.Empty;
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < args.Length; i++)
			{
				if (i > 0) sb.Append(',');
				object a = args[i];
				if (a == null) sb.Append("null");
				else if (a is bool) sb.Append((bool)a ? "true" : "false");
				else if (a is IFormattable) sb.Append(((IFormattable)a).ToString(null, CultureInfo.InvariantCulture));
				else sb.Append(a);
			}
			return sb.ToString();
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, Handle.Instance) { }
	}
}
