// Stand-in for the Unity engine: the serializer behind JsonUtility, prefabs and Instantiate (Unity's field rules).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	// Turns a JSON reference ({"ref":…}, {"bundle":…,"asset":…}, {"instanceID":…}) into an Object.
	internal interface IReferenceResolver
	{
		Object Resolve(JsonElement json, Type field_type);
	}

	internal static class FieldSerializer
	{
		const int kMaxDepth = 10;

		static readonly Dictionary<Type, FieldInfo[]> sFields = new Dictionary<Type, FieldInfo[]>();

		internal static readonly JsonDocumentOptions kJsonOptions = new JsonDocumentOptions
		{
			AllowTrailingCommas = true,
			CommentHandling = JsonCommentHandling.Skip,
		};

		// Serialized fields, base class first: public or [SerializeField], not static, readonly,
		// const or [NonSerialized], of a type Unity serializes.
		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] result;
			if (sFields.TryGetValue(type, out result))
			{
				return result;
			}
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				chain.Insert(0, t);
			}
			List<FieldInfo> fields = new List<FieldInfo>();
			foreach (Type t in chain)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly || field.IsNotSerialized || field.IsLiteral)
					{
						continue;
					}
					if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
					{
						continue;
					}
					if (!IsSerializableFieldType(field.FieldType))
					{
						continue;
					}
					// A field that shares its name with a base-class field is kept as well, so
					// WriteFields writes the name twice and ReadFields fills both from one
					// property. Unity reports an error for such a class instead.
					fields.Add(field);
				}
			}
			result = fields.ToArray();
			sFields[type] = result;
			return result;
		}

		internal static bool IsSerializableFieldType(Type type)
		{
			Type element = ElementType(type);
			if (element != null)
			{
				return ElementType(element) == null && IsSerializableValueType(element);
			}
			return IsSerializableValueType(type);
		}

		static bool IsSerializableValueType(Type type)
		{
			if (type.IsPrimitive || type == typeof(string) || type.IsEnum)
			{
				return type != typeof(IntPtr) && type != typeof(UIntPtr);
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				return true;
			}
			if (type.IsAbstract || type.IsInterface || type.IsPointer || typeof(Delegate).IsAssignableFrom(type))
			{
				return false;
			}
			if (type.Namespace != null && (type.Namespace == "System" || type.Namespace.StartsWith("System.")))
			{
				return false;
			}
			return type.IsDefined(typeof(SerializableAttribute), false);
		}

		// The element type of T[] or List<T>, else null.
		internal static Type ElementType(Type type)
		{
			if (type.IsArray)
			{
				return type.GetArrayRank() == 1 ? type.GetElementType() : null;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return type.GetGenericArguments()[0];
			}
			return null;
		}

		internal static object CreateInstance(Type type)
		{
			if (type == typeof(string))
			{
				return "";
			}
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(type, true);
			}
			return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
		}

		// ---- JSON to objects ----

		internal static void ReadFields(JsonElement json, object target, IReferenceResolver resolver, int depth)
		{
			// A JSON array for a class or struct is read here field by field in order; Unity's
			// JsonUtility has no such short form and matches fields only by name.
			if (json.ValueKind == JsonValueKind.Array)
			{
				ReadPositional(json, target, resolver, depth);
			}
			else if (json.ValueKind == JsonValueKind.Object)
			{
				foreach (FieldInfo field in Fields(target.GetType()))
				{
					JsonElement value;
					if (json.TryGetProperty(field.Name, out value))
					{
						field.SetValue(target, ReadValue(value, field.FieldType, field.GetValue(target), resolver, depth + 1));
					}
				}
			}
			ISerializationCallbackReceiver receiver = target as ISerializationCallbackReceiver;
			if (receiver != null && !(target is Object))
			{
				receiver.OnAfterDeserialize();
			}
		}

		// [1, 2, 3] for a struct or class: its serialized fields in order (short form for vectors, colors).
		static void ReadPositional(JsonElement json, object target, IReferenceResolver resolver, int depth)
		{
			FieldInfo[] fields = Fields(target.GetType());
			int index = 0;
			foreach (JsonElement value in json.EnumerateArray())
			{
				if (index >= fields.Length)
				{
					break;
				}
				FieldInfo field = fields[index++];
				field.SetValue(target, ReadValue(value, field.FieldType, field.GetValue(target), resolver, depth + 1));
			}
		}

		internal static object ReadValue(JsonElement json, Type type, object existing, IReferenceResolver resolver, int depth)
		{
			if (type == typeof(string))
			{
				if (json.ValueKind == JsonValueKind.String)
				{
					return json.GetString();
				}
				return json.ValueKind == JsonValueKind.Null ? "" : json.GetRawText();
			}
			if (type == typeof(bool))
			{
				if (json.ValueKind == JsonValueKind.True || json.ValueKind == JsonValueKind.False)
				{
					return json.GetBoolean();
				}
				return json.ValueKind == JsonValueKind.Number && json.GetDouble() != 0.0;
			}
			if (type.IsEnum)
			{
				if (json.ValueKind == JsonValueKind.String)
				{
					return Enum.Parse(type, json.GetString(), true);
				}
				return Enum.ToObject(type, json.GetInt64());
			}
			if (type == typeof(char))
			{
				if (json.ValueKind == JsonValueKind.String)
				{
					string text = json.GetString();
					return text.Length > 0 ? text[0] : '\0';
				}
				return (char)json.GetInt32();
			}
			if (type.IsPrimitive)
			{
				if (json.ValueKind == JsonValueKind.String)
				{
					return Convert.ChangeType(double.Parse(json.GetString(), CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
				}
				if (type == typeof(float) || type == typeof(double))
				{
					return Convert.ChangeType(json.GetDouble(), type, CultureInfo.InvariantCulture);
				}
				if (type == typeof(ulong))
				{
					return json.GetUInt64();
				}
				return Convert.ChangeType(json.GetInt64(), type, CultureInfo.InvariantCulture);
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (json.ValueKind == JsonValueKind.Null || resolver == null)
				{
					return null;
				}
				return resolver.Resolve(json, type);
			}
			Type element = ElementType(type);
			if (element != null)
			{
				IList items = type.IsArray ? (IList)new List<object>() : (IList)CreateInstance(type);
				if (json.ValueKind == JsonValueKind.Array && depth <= kMaxDepth)
				{
					foreach (JsonElement item in json.EnumerateArray())
					{
						items.Add(ReadValue(item, element, null, resolver, depth + 1));
					}
				}
				if (!type.IsArray)
				{
					return items;
				}
				Array array = Array.CreateInstance(element, items.Count);
				items.CopyTo(array, 0);
				return array;
			}
			object target = existing ?? CreateInstance(type);
			if (depth <= kMaxDepth)
			{
				ReadFields(json, target, resolver, depth);
			}
			return target;
		}

		// ---- objects to JSON ----

		internal static void WriteFields(StringBuilder builder, object source, int depth)
		{
			ISerializationCallbackReceiver receiver = source as ISerializationCallbackReceiver;
			if (receiver != null)
			{
				receiver.OnBeforeSerialize();
			}
			builder.Append('{');
			bool first = true;
			foreach (FieldInfo field in Fields(source.GetType()))
			{
				if (!first)
				{
					builder.Append(',');
				}
				first = false;
				WriteString(builder, field.Name);
				builder.Append(':');
				object value = field.GetValue(source);
				Type type = field.FieldType;
				// Like Unity, a null field of a serializable class is written as a new instance, and
				// that instance is put into the field.
				if (value == null && depth < kMaxDepth && !type.IsValueType && !type.IsAbstract && type != typeof(string)
					&& !typeof(Object).IsAssignableFrom(type) && ElementType(type) == null)
				{
					value = CreateInstance(type);
					field.SetValue(source, value);
				}
				WriteValue(builder, value, type, depth + 1);
			}
			builder.Append('}');
		}

		static void WriteValue(StringBuilder builder, object value, Type type, int depth)
		{
			if (type == typeof(string))
			{
				WriteString(builder, (string)value ?? "");
				return;
			}
			if (type == typeof(bool))
			{
				builder.Append((bool)value ? "true" : "false");
				return;
			}
			if (type.IsEnum)
			{
				builder.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
				return;
			}
			if (type == typeof(char))
			{
				builder.Append(((int)(char)value).ToString(CultureInfo.InvariantCulture));
				return;
			}
			if (type == typeof(float))
			{
				builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
				return;
			}
			if (type == typeof(double))
			{
				builder.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
				return;
			}
			if (type.IsPrimitive)
			{
				builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
				return;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				Object obj = value as Object;
				builder.Append("{\"instanceID\":").Append(Object.IsAlive(obj) ? obj.GetInstanceID() : 0).Append('}');
				return;
			}
			Type element = ElementType(type);
			if (element != null)
			{
				builder.Append('[');
				IList items = value as IList;
				if (items != null && depth <= kMaxDepth)
				{
					for (int i = 0; i < items.Count; i++)
					{
						if (i > 0)
						{
							builder.Append(',');
						}
						WriteValue(builder, items[i], element, depth + 1);
					}
				}
				builder.Append(']');
				return;
			}
			if (depth > kMaxDepth)
			{
				builder.Append("{}");
				return;
			}
			WriteFields(builder, value ?? CreateInstance(type), depth);
		}

		internal static void WriteString(StringBuilder builder, string text)
		{
			builder.Append('"');
			foreach (char c in text)
			{
				switch (c)
				{
					case '"': builder.Append("\\\""); break;
					case '\\': builder.Append("\\\\"); break;
					case '\n': builder.Append("\\n"); break;
					case '\r': builder.Append("\\r"); break;
					case '\t': builder.Append("\\t"); break;
					case '\b': builder.Append("\\b"); break;
					case '\f': builder.Append("\\f"); break;
					default:
						if (c < ' ')
						{
							builder.Append("\\u").Append(((int)c).ToString("x4"));
						}
						else
						{
							builder.Append(c);
						}
						break;
				}
			}
			builder.Append('"');
		}

		// ---- copies (Instantiate) ----

		// Copies the serialized fields of source onto target; Object references go through remap.
		internal static void CopyFields(object source, object target, Func<Object, Object> remap, int depth)
		{
			ISerializationCallbackReceiver source_receiver = source as ISerializationCallbackReceiver;
			if (source_receiver != null)
			{
				source_receiver.OnBeforeSerialize();
			}
			foreach (FieldInfo field in Fields(source.GetType()))
			{
				field.SetValue(target, CopyValue(field.GetValue(source), field.FieldType, remap, depth + 1));
			}
			ISerializationCallbackReceiver target_receiver = target as ISerializationCallbackReceiver;
			if (target_receiver != null)
			{
				target_receiver.OnAfterDeserialize();
			}
		}

		static object CopyValue(object value, Type type, Func<Object, Object> remap, int depth)
		{
			if (type.IsPrimitive || type.IsEnum)
			{
				return value;
			}
			if (type == typeof(string))
			{
				return value ?? "";
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				Object obj = value as Object;
				return Object.IsAlive(obj) ? remap(obj) : null;
			}
			Type element = ElementType(type);
			if (element != null)
			{
				IList items = value as IList;
				int count = items == null || depth > kMaxDepth ? 0 : items.Count;
				IList copy = type.IsArray ? (IList)Array.CreateInstance(element, count) : (IList)CreateInstance(type);
				for (int i = 0; i < count; i++)
				{
					object item = CopyValue(items[i], element, remap, depth + 1);
					if (type.IsArray)
					{
						copy[i] = item;
					}
					else
					{
						copy.Add(item);
					}
				}
				return copy;
			}
			object target = type.IsValueType && value != null ? value : CreateInstance(type);
			if (value != null && depth <= kMaxDepth)
			{
				CopyFields(value, target, remap, depth);
			}
			return target;
		}
	}
}
