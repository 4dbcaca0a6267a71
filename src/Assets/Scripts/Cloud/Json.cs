using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace IXBERO.Cloud
{
	/// <summary>
	/// JSON text to and from plain objects: Dictionary&lt;string, object&gt; for objects, List&lt;object&gt; for arrays,
	/// double for every number, and string, bool and null.
	/// </summary>
	public static class Json
	{
		/// <summary>
		/// The object as JSON text, or null when it holds something JSON can't write.
		/// </summary>
		public static string Encode(object obj)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
				{
					if (!Write(writer, obj))
					{
						return null;
					}
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static bool Write(Utf8JsonWriter writer, object value)
		{
			if (value == null)
			{
				writer.WriteNullValue();
			}
			else if (value is string)
			{
				writer.WriteStringValue((string)value);
			}
			else if (value is bool)
			{
				writer.WriteBooleanValue((bool)value);
			}
			else if (value is IDictionary)
			{
				writer.WriteStartObject();
				IDictionary dictionary = (IDictionary)value;
				foreach (object key in dictionary.Keys)
				{
					writer.WritePropertyName(key.ToString());
					if (!Write(writer, dictionary[key]))
					{
						return false;
					}
				}
				writer.WriteEndObject();
			}
			else if (value is IEnumerable)
			{
				writer.WriteStartArray();
				foreach (object item in (IEnumerable)value)
				{
					if (!Write(writer, item))
					{
						return false;
					}
				}
				writer.WriteEndArray();
			}
			else if (value is IConvertible && !(value is char) && !(value is DateTime))
			{
				try
				{
					writer.WriteNumberValue(Convert.ToDecimal(value));
				}
				catch (OverflowException)
				{
					return false;
				}
			}
			else
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// The plain object of the JSON text; success tells whether the text was JSON.
		/// </summary>
		public static object Decode(string json, ref bool success)
		{
			try
			{
				using (JsonDocument document = JsonDocument.Parse(json))
				{
					success = true;
					return Read(document.RootElement);
				}
			}
			catch (Exception e) when (e is JsonException || e is ArgumentNullException)
			{
				success = false;
				return null;
			}
		}

		private static object Read(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> obj = new Dictionary<string, object>();
					foreach (JsonProperty property in element.EnumerateObject())
					{
						obj[property.Name] = Read(property.Value);
					}
					return obj;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in element.EnumerateArray())
					{
						list.Add(Read(item));
					}
					return list;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
