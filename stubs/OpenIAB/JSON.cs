// Stands in for OpenIAB's OnePF.JSON (a small JSON object reader/writer): a working replacement that
// hands the parsing and writing on to System.Text.Json. Values are kept as plain .NET objects in
// `fields`: JSON for objects, object[] for arrays, long or double for numbers, string, bool, null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace OnePF
{
	public class JSON
	{
		public Dictionary<string, object> fields = new Dictionary<string, object>();

		static readonly JsonDocumentOptions s_options = new JsonDocumentOptions
		{
			AllowTrailingCommas = true,
			CommentHandling = JsonCommentHandling.Skip
		};

		static readonly JsonWriterOptions s_writerOptions = new JsonWriterOptions
		{
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
		};

		public JSON() { }

		/// <summary>Parses an object; invalid text (or anything but an object) logs an error and leaves it empty.</summary>
		public JSON(string text)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(text ?? string.Empty, s_options))
				{
					if (doc.RootElement.ValueKind != JsonValueKind.Object)
						throw new JsonException("the root is a " + doc.RootElement.ValueKind + ", not an object");
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
						fields[p.Name] = FromElement(p.Value);
				}
			}
			catch (JsonException e)
			{
				UnityEngine.Debug.LogError("JSON: invalid text: " + e.Message);
			}
		}

		public object this[string key]
		{
			get { object v; return fields.TryGetValue(key, out v) ? v : null; }
			set { fields[key] = value; }
		}

		public int ToInt(string key) { return (int)ToNumber(this[key]); }
		public float ToFloat(string key) { return (float)ToNumber(this[key]); }
		public bool ToBoolean(string key) { return ToBool(this[key]); }
		public string ToString(string key) { return ToText(this[key]); }
		public JSON ToJSON(string key) { return (this[key] as JSON) ?? new JSON(); }
		public JSON[] ToArray(string key) { return ToArray<JSON>(key); }

		/// <summary>The array at key with each element converted to T (int, float, string, JSON); missing gives an empty array.</summary>
		public T[] ToArray<T>(string key)
		{
			IList list = this[key] as IList;
			if (list == null) return new T[0];
			T[] result = new T[list.Count];
			for (int i = 0; i < list.Count; i++)
				result[i] = (T)Convert(list[i], typeof(T));
			return result;
		}

		/// <summary>The object as JSON text; new JSON(serialized) reads the same fields back.</summary>
		public string serialized
		{
			get
			{
				using (MemoryStream ms = new MemoryStream())
				{
					using (Utf8JsonWriter w = new Utf8JsonWriter(ms, s_writerOptions))
						Write(w, this);
					return Encoding.UTF8.GetString(ms.ToArray());
				}
			}
		}

		public override string ToString() { return serialized; }

		static object FromElement(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSON j = new JSON();
					foreach (JsonProperty p in e.EnumerateObject()) j.fields[p.Name] = FromElement(p.Value);
					return j;
				case JsonValueKind.Array:
					List<object> items = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) items.Add(FromElement(item));
					return items.ToArray();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l)) return l;
					return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		static object Convert(object v, Type t)
		{
			if (t == typeof(int)) return (int)ToNumber(v);
			if (t == typeof(float)) return (float)ToNumber(v);
			if (t == typeof(string)) return ToText(v);
			if (t == typeof(JSON)) return (v as JSON) ?? new JSON();
			if (v == null || t.IsInstanceOfType(v)) return v;
			throw new InvalidCastException("JSON: cannot read " + v.GetType().Name + " as " + t.Name);
		}

		static double ToNumber(object v)
		{
			if (v is long) return (long)v;
			if (v is double) return (double)v;
			if (v is bool) return (bool)v ? 1 : 0;
			if (v is string)
			{
				double d;
				if (double.TryParse((string)v, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
				return 0;
			}
			if (v is IConvertible) return System.Convert.ToDouble(v, CultureInfo.InvariantCulture);
			return 0;
		}

		static bool ToBool(object v)
		{
			if (v is bool) return (bool)v;
			if (v is string)
			{
				string s = ((string)v).Trim();
				return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
			}
			if (v is long || v is double) return ToNumber(v) != 0;
			return false;
		}

		static string ToText(object v)
		{
			if (v == null) return string.Empty;
			if (v is string) return (string)v;
			if (v is bool) return (bool)v ? "true" : "false";
			if (v is double) return ((double)v).ToString("R", CultureInfo.InvariantCulture);
			if (v is IFormattable) return ((IFormattable)v).ToString(null, CultureInfo.InvariantCulture);
			return v.ToString();
		}

		static void Write(Utf8JsonWriter w, object v)
		{
			if (v == null) { w.WriteNullValue(); return; }
			JSON j = v as JSON;
			if (j != null)
			{
				w.WriteStartObject();
				foreach (KeyValuePair<string, object> f in j.fields)
				{
					w.WritePropertyName(f.Key);
					Write(w, f.Value);
				}
				w.WriteEndObject();
				return;
			}
			if (v is string) { w.WriteStringValue((string)v); return; }
			if (v is bool) { w.WriteBooleanValue((bool)v); return; }
			if (v is long || v is int || v is short || v is byte) { w.WriteNumberValue(System.Convert.ToInt64(v)); return; }
			if (v is double || v is float || v is decimal) { w.WriteNumberValue(System.Convert.ToDouble(v)); return; }
			IEnumerable list = v as IEnumerable;
			if (list != null)
			{
				w.WriteStartArray();
				foreach (object item in list) Write(w, item);
				w.WriteEndArray();
				return;
			}
			w.WriteStringValue(v.ToString());
		}
	}
}
