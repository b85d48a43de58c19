// Stand-in for the Unity engine: turns asset files (bundle entries, Resources files) into engine objects.
//
// Asset by extension: .prefab -> GameObject template (format below); .bytes .txt .json .csv -> TextAsset;
// .asset / .playable -> {"type":"<class>","fields":{...}} (a ScriptableObject, PlayableAsset or any Object
// class); .manifest -> AssetBundleManifest; .wav .ogg .mp3 AudioClip, .png .jpg .tga Texture2D (or the
// type asked for, e.g. Sprite), .spriteatlas U2D.SpriteAtlas, .otf .ttf Font, .anim AnimationClip,
// .mat Material, .controller RuntimeAnimatorController, .mp4 Video.VideoClip: made by type name; a
// file holding a JSON object is applied with JsonUtility.FromJsonOverwrite, anything else gives defaults.
//
// Prefab (.prefab, JSON; every key optional but "name"):
//   { "name": "Root", "active": true, "tag": "Untagged", "layer": 0,
//     "position": [0,0,0], "rotation": [0,0,0] (Euler degrees, or [x,y,z,w]), "scale": [1,1,1],  (local)
//     "components": [ { "type": "FooController", "enabled": true, "fields": { "mSpeed": 2.5, ... } } ],
//     "children": [ { "name": "Child", ... } ] }
//   "type": a class name (full or short) in any loaded assembly; a Transform subclass (RectTransform)
//   replaces the object's Transform. "fields": serialized fields (public or [SerializeField]) by name;
//   structs as {"x":1,"y":2} or [1,2] (fields in order), enums as number or name, lists as arrays.
//   Object references: {"ref":"Child/Sub"} (path of names below the root; "" is the root): the
//   GameObject, or the object's component of the field's type, or "component":"<type>" to choose;
//   {"asset":"<name>"} another asset of the same bundle, {"bundle":"<bundle>","asset":"<name>"} one of
//   another bundle (the file <streamingAssetsPath>/AssetBundle/Win/<bundle>, e.g. "material/common.jp").
// Manifest (the bundle "Win" holds AssetBundleManifest.manifest):
//   { "bundles": [ { "name": "<bundle>", "dependencies": ["<bundle>", ...] } ] }
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	// Where an asset's own references to other assets are looked up.
	internal interface IAssetSource
	{
		Object FindAsset(string name, Type type);
	}

	internal static class AssetLoader
	{
		static readonly Dictionary<string, Type> sTypeCache = new Dictionary<string, Type>();

		// The class an extension gives when the caller asks for no particular type.
		internal static Type DefaultType(string extension, byte[] data)
		{
			switch (extension.ToLowerInvariant())
			{
				case ".prefab":
					return typeof(GameObject);
				case ".bytes":
				case ".txt":
				case ".json":
				case ".csv":
					return typeof(TextAsset);
				case ".manifest":
					return typeof(AssetBundleManifest);
				case ".asset":
				case ".playable":
					return NamedType(data) ?? (extension == ".asset" ? typeof(ScriptableObject) : null);
				case ".wav":
				case ".ogg":
				case ".mp3":
					return EngineType("UnityEngine.AudioClip");
				case ".png":
				case ".jpg":
				case ".tga":
					return EngineType("UnityEngine.Texture2D");
				case ".spriteatlas":
					return EngineType("UnityEngine.U2D.SpriteAtlas");
				case ".otf":
				case ".ttf":
					return EngineType("UnityEngine.Font");
				case ".anim":
					return EngineType("UnityEngine.AnimationClip");
				case ".mat":
					return EngineType("UnityEngine.Material");
				case ".controller":
					return EngineType("UnityEngine.RuntimeAnimatorController");
				case ".mp4":
					return EngineType("UnityEngine.Video.VideoClip");
				default:
					return typeof(TextAsset);
			}
		}

		static Type EngineType(string full_name)
		{
			return typeof(Object).Assembly.GetType(full_name);
		}

		// The "type" of a {"type":…,"fields":…} asset file.
		static Type NamedType(byte[] data)
		{
			JsonDocument document = ParseObject(data);
			if (document == null)
			{
				return null;
			}
			using (document)
			{
				JsonElement type_name;
				if (document.RootElement.TryGetProperty("type", out type_name) && type_name.ValueKind == JsonValueKind.String)
				{
					return FindType(type_name.GetString());
				}
			}
			return null;
		}

		// The stand-ins' own load context first: the process may hold other copies of the game's
		// assembly (a test host), whose classes are no components here.
		static List<Assembly> SearchedAssemblies()
		{
			List<Assembly> assemblies = new List<Assembly>(AssemblyLoadContext.GetLoadContext(typeof(AssetLoader).Assembly).Assemblies);
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (!assemblies.Contains(assembly))
				{
					assemblies.Add(assembly);
				}
			}
			return assemblies;
		}

		// A class by full or short name in any loaded assembly (stand-ins and the game's own).
		internal static Type FindType(string name)
		{
			Type found;
			if (sTypeCache.TryGetValue(name, out found))
			{
				return found;
			}
			foreach (Assembly assembly in SearchedAssemblies())
			{
				found = assembly.GetType(name);
				if (found != null)
				{
					break;
				}
			}
			if (found == null)
			{
				foreach (Assembly assembly in SearchedAssemblies())
				{
					Type[] types;
					try
					{
						types = assembly.GetTypes();
					}
					catch (ReflectionTypeLoadException exception)
					{
						types = exception.Types;
					}
					foreach (Type type in types)
					{
						if (type != null && (type.Name == name || (type.FullName != null && type.FullName.Replace('+', '.') == name)))
						{
							found = type;
							break;
						}
					}
					if (found != null)
					{
						break;
					}
				}
			}
			sTypeCache[name] = found;
			return found;
		}

		// Makes the asset; null when the file cannot give the type asked for.
		internal static Object Create(string name, string extension, byte[] data, Type requested, IAssetSource source)
		{
			Type type = DefaultType(extension, data);
			if (requested != null && requested != typeof(Object) && (type == null || !requested.IsAssignableFrom(type)))
			{
				if (requested.IsAbstract || requested == typeof(GameObject) || typeof(Component).IsAssignableFrom(requested))
				{
					return null;
				}
				type = requested;
			}
			if (type == null)
			{
				Debug.LogError("No engine type for asset '" + name + extension + "'");
				return null;
			}
			Object asset;
			if (type == typeof(GameObject))
			{
				asset = PrefabReader.Read(name, data, source);
			}
			else if (type == typeof(TextAsset))
			{
				asset = new TextAsset(data);
			}
			else
			{
				asset = (Object)Activator.CreateInstance(type, true);
				ApplyJson(asset, data, source, extension == ".asset" || extension == ".playable");
			}
			if (asset != null)
			{
				asset.name = name;
			}
			return asset;
		}

		static void ApplyJson(Object asset, byte[] data, IAssetSource source, bool wrapped)
		{
			JsonDocument document = ParseObject(data);
			if (document == null)
			{
				return;
			}
			using (document)
			{
				JsonElement fields = document.RootElement;
				if (wrapped && !fields.TryGetProperty("fields", out fields))
				{
					return;
				}
				FieldSerializer.ReadFields(fields, asset, new AssetReferenceResolver(source), 0);
			}
			ISerializationCallbackReceiver receiver = asset as ISerializationCallbackReceiver;
			if (receiver != null)
			{
				receiver.OnAfterDeserialize();
			}
		}

		// The file as a JSON object, or null when it is not one (binary data, empty file).
		internal static JsonDocument ParseObject(byte[] data)
		{
			int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
			while (start < data.Length && (data[start] == ' ' || data[start] == '\t' || data[start] == '\r' || data[start] == '\n'))
			{
				start++;
			}
			if (start >= data.Length || data[start] != '{')
			{
				return null;
			}
			try
			{
				return JsonDocument.Parse(new ReadOnlyMemory<byte>(data, start, data.Length - start), FieldSerializer.kJsonOptions);
			}
			catch (JsonException exception)
			{
				Debug.LogError("Asset JSON parse error: " + exception.Message);
				return null;
			}
		}
	}

	// {"asset":…} and {"bundle":…,"asset":…} references.
	internal class AssetReferenceResolver : IReferenceResolver
	{
		IAssetSource mSource;

		internal AssetReferenceResolver(IAssetSource source)
		{
			mSource = source;
		}

		public virtual Object Resolve(JsonElement json, Type field_type)
		{
			if (json.ValueKind != JsonValueKind.Object)
			{
				return null;
			}
			JsonElement asset;
			if (!json.TryGetProperty("asset", out asset) || asset.ValueKind != JsonValueKind.String)
			{
				return null;
			}
			JsonElement bundle;
			if (json.TryGetProperty("bundle", out bundle) && bundle.ValueKind == JsonValueKind.String)
			{
				return AssetBundle.FindAssetInBundle(bundle.GetString(), asset.GetString(), field_type);
			}
			Object found = mSource == null ? null : mSource.FindAsset(asset.GetString(), field_type);
			if (found == null)
			{
				Debug.LogError("Asset reference '" + asset.GetString() + "' not found");
			}
			return found;
		}
	}

	// Builds a prefab template (a GameObject tree outside the scene) from its JSON.
	internal class PrefabReader : AssetReferenceResolver
	{
		GameObject mRoot;

		PrefabReader(IAssetSource source) : base(source)
		{
		}

		internal static GameObject Read(string name, byte[] data, IAssetSource source)
		{
			JsonDocument document = AssetLoader.ParseObject(data);
			if (document == null)
			{
				Debug.LogError("Prefab '" + name + "' is not a JSON object");
				return null;
			}
			using (document)
			{
				PrefabReader reader = new PrefabReader(source);
				List<KeyValuePair<Component, JsonElement>> pending = new List<KeyValuePair<Component, JsonElement>>();
				reader.mRoot = reader.BuildNode(document.RootElement, null, pending);
				foreach (KeyValuePair<Component, JsonElement> item in pending)
				{
					FieldSerializer.ReadFields(item.Value, item.Key, reader, 0);
				}
				foreach (KeyValuePair<Component, JsonElement> item in pending)
				{
					ISerializationCallbackReceiver receiver = item.Key as ISerializationCallbackReceiver;
					if (receiver != null)
					{
						receiver.OnAfterDeserialize();
					}
				}
				return reader.mRoot;
			}
		}

		GameObject BuildNode(JsonElement node, Transform parent, List<KeyValuePair<Component, JsonElement>> pending)
		{
			JsonElement value;
			string name = node.TryGetProperty("name", out value) ? value.GetString() : "GameObject";
			GameObject game_object = new GameObject(name, true);
			if (parent != null)
			{
				game_object.transform.SetParentInternal(parent);
			}
			if (node.TryGetProperty("active", out value))
			{
				game_object.SetActiveInternal(value.GetBoolean());
			}
			if (node.TryGetProperty("tag", out value))
			{
				game_object.tag = value.GetString();
			}
			if (node.TryGetProperty("layer", out value))
			{
				game_object.layer = value.GetInt32();
			}
			if (node.TryGetProperty("components", out value))
			{
				foreach (JsonElement component_node in value.EnumerateArray())
				{
					AddComponent(game_object, component_node, pending);
				}
			}
			Transform transform = game_object.transform;
			if (node.TryGetProperty("position", out value))
			{
				transform.mLocalPosition = (Vector3)FieldSerializer.ReadValue(value, typeof(Vector3), null, null, 0);
			}
			if (node.TryGetProperty("rotation", out value))
			{
				transform.mLocalRotation = value.ValueKind == JsonValueKind.Array && value.GetArrayLength() == 4
					? ((Quaternion)FieldSerializer.ReadValue(value, typeof(Quaternion), null, null, 0)).Normalized()
					: Quaternion.Euler((Vector3)FieldSerializer.ReadValue(value, typeof(Vector3), null, null, 0));
			}
			if (node.TryGetProperty("scale", out value))
			{
				transform.mLocalScale = (Vector3)FieldSerializer.ReadValue(value, typeof(Vector3), null, null, 0);
			}
			if (node.TryGetProperty("children", out value))
			{
				foreach (JsonElement child in value.EnumerateArray())
				{
					BuildNode(child, transform, pending);
				}
			}
			return game_object;
		}

		void AddComponent(GameObject game_object, JsonElement node, List<KeyValuePair<Component, JsonElement>> pending)
		{
			JsonElement value;
			string type_name = node.TryGetProperty("type", out value) ? value.GetString() : null;
			Type type = type_name == null ? null : AssetLoader.FindType(type_name);
			if (type == null || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("Prefab '" + RootName(game_object) + "': unknown component type '" + type_name + "'");
				return;
			}
			Component component = type == typeof(Transform) ? game_object.transform : game_object.AttachComponent(type);
			Behaviour behaviour = component as Behaviour;
			if (behaviour != null && node.TryGetProperty("enabled", out value))
			{
				behaviour.SetEnabledInternal(value.GetBoolean());
			}
			if (node.TryGetProperty("fields", out value))
			{
				pending.Add(new KeyValuePair<Component, JsonElement>(component, value.Clone()));
			}
		}

		static string RootName(GameObject game_object)
		{
			Transform t = game_object.transform;
			while (t.mParent != null)
			{
				t = t.mParent;
			}
			return t.name;
		}

		public override Object Resolve(JsonElement json, Type field_type)
		{
			JsonElement path;
			if (json.ValueKind != JsonValueKind.Object || !json.TryGetProperty("ref", out path))
			{
				return base.Resolve(json, field_type);
			}
			Transform target = path.GetString().Length == 0 ? mRoot.transform : mRoot.transform.Find(path.GetString());
			if (target == null)
			{
				Debug.LogError("Prefab '" + mRoot.name + "': no object at '" + path.GetString() + "'");
				return null;
			}
			Type wanted = field_type;
			JsonElement component_name;
			if (json.TryGetProperty("component", out component_name))
			{
				wanted = AssetLoader.FindType(component_name.GetString()) ?? field_type;
			}
			if (wanted == typeof(GameObject) || wanted == typeof(Object))
			{
				return target.gameObject;
			}
			Component component = target.gameObject.GetComponent(wanted);
			if (component == null || !field_type.IsInstanceOfType(component))
			{
				Debug.LogError("Prefab '" + mRoot.name + "': no " + wanted.Name + " at '" + path.GetString() + "'");
				return null;
			}
			return component;
		}
	}
}
