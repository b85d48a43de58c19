// Stand-in for the Unity engine: JsonUtility (public and [SerializeField] fields, Unity's rules).
using System;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj)
		{
			if (obj == null)
			{
				return "";
			}
			Type type = obj.GetType();
			if (type.IsPrimitive || type == typeof(string) || type.IsArray || FieldSerializer.ElementType(type) != null)
			{
				throw new ArgumentException("JSON must represent an object type.");
			}
			StringBuilder builder = new StringBuilder();
			FieldSerializer.WriteFields(builder, obj, 0);
			return builder.ToString();
		}

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json))
			{
				return default(T);
			}
			Type type = typeof(T);
			if (typeof(Component).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type))
			{
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
			}
			object target = FieldSerializer.CreateInstance(type);
			Apply(json, target);
			return (T)target;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json) || objectToOverwrite == null)
			{
				return;
			}
			Apply(json, objectToOverwrite);
		}

		static void Apply(string json, object target)
		{
			using (JsonDocument document = Parse(json))
			{
				if (document.RootElement.ValueKind != JsonValueKind.Object)
				{
					throw new ArgumentException("JSON must represent an object type.");
				}
				FieldSerializer.ReadFields(document.RootElement, target, null, 0);
			}
			ISerializationCallbackReceiver receiver = target as ISerializationCallbackReceiver;
			// Only a target that is an Object gets OnAfterDeserialize in this stub, while Unity's
			// JsonUtility also calls it on plain serializable classes that implement
			// ISerializationCallbackReceiver.
			if (receiver != null && target is Object)
			{
				receiver.OnAfterDeserialize();
			}
		}

		static JsonDocument Parse(string json)
		{
			try
			{
				return JsonDocument.Parse(json, FieldSerializer.kJsonOptions);
			}
			catch (JsonException exception)
			{
				throw new ArgumentException("JSON parse error: " + exception.Message, exception);
			}
		}
	}
}
