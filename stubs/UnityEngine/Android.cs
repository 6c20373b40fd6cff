// Stand-in for the game engine's Android bridge (AndroidJavaObject, AndroidJavaClass), PlayerPrefs and
// JsonUtility. There is no Android device here: each Java call is recorded with its arguments and logged.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// A Java object stands for the expression that made it; each call on it is recorded. A call that
	/// returns an object gives a new one standing for that call, a string field gives its qualified name,
	/// anything else its default value.
	/// </summary>
	public class AndroidJavaObject
	{
		/// <summary>
		/// Every call made, in order, as text.
		/// </summary>
		public static readonly List<string> Recorded = new List<string>();

		private readonly string expression;
		private readonly List<string> calls = new List<string>();

		public AndroidJavaObject(string className, params object[] args)
		{
			expression = "new " + className + "(" + string.Join(", ", args) + ")";
		}

		private protected AndroidJavaObject(string madeBy, bool unused)
		{
			expression = madeBy;
		}

		public void Call(string methodName, params object[] args)
		{
			Record(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Result<T>(Record(methodName, args));
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Result<T>(Record(methodName, args));
		}

		public T GetStatic<T>(string fieldName)
		{
			return Result<T>(expression + "." + fieldName);
		}

		/// <summary>
		/// The expression that made this object, with the calls made on it since.
		/// </summary>
		public override string ToString()
		{
			return expression + string.Concat(calls.Select(call => "." + call));
		}

		private string Record(string methodName, object[] args)
		{
			string call = methodName + "(" + string.Join(", ", args.Select(arg => arg is string ? "\"" + arg + "\"" : arg)) + ")";
			string made = expression + "." + call;
			calls.Add(call);
			Recorded.Add(made);
			Debug.Log("Java call: " + made);
			return made;
		}

		private static T Result<T>(string madeBy)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				return (T)(object)new AndroidJavaObject(madeBy, true);
			}
			return typeof(T) == typeof(string) ? (T)(object)madeBy : default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true)
		{
		}
	}

	/// <summary>
	/// Kept in memory for this run of the program.
	/// </summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static string GetString(string key) { return values.TryGetValue(key, out string value) ? value : string.Empty; }
		public static void SetString(string key, string value) { values[key] = value; }
	}

	/// <summary>
	/// The public fields of an object, as JSON.
	/// </summary>
	public static class JsonUtility
	{
		private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public static string ToJson(object obj)
		{
			return JsonSerializer.Serialize(obj, obj.GetType(), options);
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			object read = JsonSerializer.Deserialize(json, objectToOverwrite.GetType(), options);
			foreach (FieldInfo field in objectToOverwrite.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				field.SetValue(objectToOverwrite, field.GetValue(read));
			}
		}
	}
}
