// Stand-in for Unity's JsonUtility (Unity is not on these machines); it follows Unity's field rules (Serialization/SerializedFields.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly JsonDocumentOptions readOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		public static string ToJson(object obj)
		{
			return ToJson(obj, false);
		}

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
				return "";
			var options = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, NewLine = "\n", Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
			using (var stream = new MemoryStream())
			{
				using (var writer = new Utf8JsonWriter(stream, options))
					WriteFields(writer, obj.GetType(), obj, 0);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void WriteFields(Utf8JsonWriter writer, Type type, object value, int depth)
		{
			writer.WriteStartObject();
			if (depth < SerializedFields.MaxDepth)
			{
				if (value == null)
					value = SerializedFields.Create(type);
				foreach (FieldInfo f in SerializedFields.Of(type))
				{
					writer.WritePropertyName(f.Name);
					WriteValue(writer, f.FieldType, f.GetValue(value), depth + 1);
				}
			}
			writer.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter writer, Type type, object value, int depth)
		{
			if (SerializedFields.IsObjectType(type))
			{
				writer.WriteStartObject();
				writer.WriteNumber("instanceID", value is Object reference ? reference.GetInstanceID() : 0);
				writer.WriteEndObject();
				return;
			}
			Type element = SerializedFields.ElementType(type);
			if (element != null)
			{
				writer.WriteStartArray();
				if (value != null)
				{
					foreach (object item in (IEnumerable)value)
						WriteValue(writer, element, item, depth + 1);
				}
				writer.WriteEndArray();
				return;
			}
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.String:
					writer.WriteStringValue((string)value ?? "");
					return;
				case TypeCode.Boolean:
					writer.WriteBooleanValue((bool)value);
					return;
				case TypeCode.Single:
				case TypeCode.Double:
					double d = Convert.ToDouble(value);
					if (double.IsNaN(d) || double.IsInfinity(d))
						writer.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
					else if (value is float f)
						writer.WriteNumberValue(f);
					else
						writer.WriteNumberValue(d);
					return;
				case TypeCode.UInt64:
					writer.WriteNumberValue(Convert.ToUInt64(value));
					return;
				case TypeCode.Object:
					WriteFields(writer, type, value, depth);
					return;
				default:
					writer.WriteNumberValue(Convert.ToInt64(value));
					return;
			}
		}

		public static T FromJson<T>(string json)
		{
			object result = FromJson(json, typeof(T));
			return result == null ? default(T) : (T)result;
		}

		public static object FromJson(string json, Type type)
		{
			if (type == null)
				throw new ArgumentNullException(nameof(type));
			if (SerializedFields.IsObjectType(type))
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			if (string.IsNullOrEmpty(json))
				return null;
			object target = SerializedFields.Create(type);
			SerializedFields.FillNulls(target);
			FromJsonOverwrite(json, target, null);
			return target;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			FromJsonOverwrite(json, objectToOverwrite, null);
		}

		// resolveReference turns the JSON value of an object-reference field into an object; without one, references are kept (JSON null clears them).
		internal static void FromJsonOverwrite(string json, object target, Func<JsonElement, Type, Object> resolveReference)
		{
			if (target == null)
				throw new ArgumentNullException("objectToOverwrite");
			if (string.IsNullOrEmpty(json))
				return;
			JsonDocument document;
			try
			{
				document = JsonDocument.Parse(json, readOptions);
			}
			catch (JsonException e)
			{
				// The text after the prefix is System.Text.Json's message, not the one Unity's own
				// parser gives.
				throw new ArgumentException("JSON parse error: " + e.Message, e);
			}
			using (document)
				Overwrite(document.RootElement, target, resolveReference);
		}

		internal static void Overwrite(JsonElement element, object target, Func<JsonElement, Type, Object> resolveReference)
		{
			if (target == null)
				throw new ArgumentNullException(nameof(target));
			if (element.ValueKind != JsonValueKind.Object)
				throw new ArgumentException("JSON must represent an object type.");
			OverwriteFields(element, target, resolveReference, 0);
		}

		internal static Object ResolveReference(JsonElement value, Type fieldType, Func<JsonElement, Type, Object> resolver)
		{
			if (value.ValueKind == JsonValueKind.Null || resolver == null)
				return null;
			Object found = resolver(value, fieldType);
			return fieldType.IsInstanceOfType(found) ? found : null;
		}

		static void OverwriteFields(JsonElement element, object target, Func<JsonElement, Type, Object> resolve, int depth)
		{
			List<FieldInfo> fields = SerializedFields.Of(target.GetType());
			foreach (JsonProperty property in element.EnumerateObject())
			{
				FieldInfo field = Find(fields, property.Name);
				if (field != null)
					field.SetValue(target, Read(property.Value, field.FieldType, field.GetValue(target), resolve, depth + 1));
			}
		}

		static FieldInfo Find(List<FieldInfo> fields, string name)
		{
			foreach (FieldInfo f in fields)
			{
				if (f.Name == name)
					return f;
			}
			foreach (FieldInfo f in fields)
			{
				foreach (FormerlySerializedAsAttribute old in f.GetCustomAttributes<FormerlySerializedAsAttribute>(false))
				{
					if (old.oldName == name)
						return f;
				}
			}
			return null;
		}

		static object Read(JsonElement value, Type type, object current, Func<JsonElement, Type, Object> resolve, int depth)
		{
			JsonValueKind kind = value.ValueKind;
			if (SerializedFields.IsObjectType(type))
				return resolve == null && kind != JsonValueKind.Null ? current : ResolveReference(value, type, resolve);
			if (type == typeof(string))
			{
				if (kind == JsonValueKind.String)
					return value.GetString();
				if (kind == JsonValueKind.Number || kind == JsonValueKind.True || kind == JsonValueKind.False)
					return value.GetRawText();
				return kind == JsonValueKind.Null ? "" : current;
			}
			// Only this stub reads a string of comma-separated layer names into a LayerMask;
			// Unity's JsonUtility has no such form.
			if (type == typeof(LayerMask) && kind == JsonValueKind.String)
				return (LayerMask)LayerMask.GetMask(Array.ConvertAll(value.GetString().Split(','), name => name.Trim()));
			if (type.IsPrimitive || type.IsEnum)
				return ReadScalar(value, type) ?? current;
			Type element = SerializedFields.ElementType(type);
			if (element != null)
			{
				if (kind != JsonValueKind.Array && kind != JsonValueKind.Null)
					return current;
				int count = kind == JsonValueKind.Array ? value.GetArrayLength() : 0;
				IList list = type.IsArray ? Array.CreateInstance(element, count) : (IList)SerializedFields.Create(type);
				if (count == 0)
					return list;
				IList old = current as IList;
				int i = 0;
				foreach (JsonElement item in value.EnumerateArray())
				{
					object previous = element.IsValueType ? Activator.CreateInstance(element) : element == typeof(string) ? "" : null;
					if (old != null && i < old.Count && SerializedFields.IsObjectType(element))
						previous = old[i];
					object read = Read(item, element, previous, resolve, depth + 1);
					if (type.IsArray)
						list[i] = read;
					else
						list.Add(read);
					i++;
				}
				return list;
			}
			if (kind != JsonValueKind.Object && kind != JsonValueKind.Null)
				return current;
			object instance = current;
			if (instance == null)
			{
				instance = SerializedFields.Create(type);
				SerializedFields.FillNulls(instance);
			}
			if (kind == JsonValueKind.Object && depth <= SerializedFields.MaxDepth)
				OverwriteFields(value, instance, resolve, depth);
			return instance;
		}

		// A number, numeric string, true/false, or (for enums) a value name; null when it does not fit the type.
		static object ReadScalar(JsonElement value, Type type)
		{
			string text;
			switch (value.ValueKind)
			{
				case JsonValueKind.Number:
					text = value.GetRawText();
					break;
				case JsonValueKind.String:
					text = value.GetString().Trim();
					break;
				case JsonValueKind.True:
					text = "1";
					break;
				case JsonValueKind.False:
					text = "0";
					break;
				default:
					return null;
			}
			CultureInfo invariant = CultureInfo.InvariantCulture;
			if (type.IsEnum)
				return Enum.TryParse(type, text, true, out object named) ? named : null;
			if (type == typeof(char) && value.ValueKind == JsonValueKind.String && text.Length == 1)
				return text[0];
			if (type == typeof(bool))
			{
				if (bool.TryParse(text, out bool flag))
					return flag;
				return double.TryParse(text, NumberStyles.Float, invariant, out double n) ? n != 0 : (object)null;
			}
			if (type == typeof(float))
				return float.TryParse(text, NumberStyles.Float, invariant, out float single) ? single : (object)null;
			if (type == typeof(double))
				return double.TryParse(text, NumberStyles.Float, invariant, out double dbl) ? dbl : (object)null;
			try
			{
				if (long.TryParse(text, NumberStyles.Integer, invariant, out long whole))
					return Convert.ChangeType(whole, type, invariant);
				if (ulong.TryParse(text, NumberStyles.Integer, invariant, out ulong big))
					return Convert.ChangeType(big, type, invariant);
				if (double.TryParse(text, NumberStyles.Float, invariant, out double real))
					return Convert.ChangeType(Convert.ToInt64(Math.Truncate(real)), type, invariant);
			}
			catch (OverflowException)
			{
			}
			catch (InvalidCastException)
			{
			}
			return null;
		}
	}
}
