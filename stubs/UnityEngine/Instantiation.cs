// Stand-in for the Unity engine: Instantiate, a deep copy of an object tree with inner references remapped.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Instantiation
	{
		internal static Object Clone(Object original, Transform parent, bool world_position_stays)
		{
			if (!Object.IsAlive(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject game_object = original as GameObject;
			Component component = original as Component;
			if (game_object == null && component != null)
			{
				game_object = component.gameObject;
			}
			if (game_object == null)
			{
				return CloneAsset(original);
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(game_object, map);
			copy.name = game_object.name + "(Clone)";

			Transform source = game_object.transform;
			Transform target = copy.transform;
			if (parent != null && !world_position_stays)
			{
				target.SetParentInternal(parent);
			}
			else
			{
				target.mLocalPosition = source.position;
				target.mLocalRotation = source.rotation;
				target.mLocalScale = source.lossyScaleInternal;
				if (parent != null)
				{
					Vector3 position = target.mLocalPosition;
					Quaternion rotation = target.mLocalRotation;
					target.SetParentInternal(parent);
					target.position = position;
					target.rotation = rotation;
				}
			}

			List<GameObject> subtree = target.SubtreeObjects();
			GameObject.ApplyActiveChanges(subtree, new bool[subtree.Count]);
			return component == null ? (Object)copy : map[component];
		}

		// Copies the objects and components first, then the serialized fields with the map known.
		static GameObject CopyTree(GameObject root, Dictionary<Object, Object> map)
		{
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyObject(root, null, map, pairs);
			Func<Object, Object> remap = delegate (Object obj)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			};
			foreach (KeyValuePair<Component, Component> pair in pairs)
			{
				FieldSerializer.CopyFields(pair.Key, pair.Value, remap, 0);
				pair.Value.AfterClone(pair.Key);
			}
			return copy;
		}

		static GameObject CopyObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject copy = new GameObject(source.name, false);
			copy.SetActiveInternal(source.activeSelf);
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source] = copy;
			foreach (Component component in source.ComponentList)
			{
				if (component.mDestroyed)
				{
					continue;
				}
				Component component_copy;
				if (component is Transform && component.GetType() == typeof(Transform))
				{
					component_copy = copy.transform;
				}
				else
				{
					component_copy = copy.AttachComponent(component.GetType());
				}
				Behaviour behaviour = component as Behaviour;
				if (behaviour != null)
				{
					((Behaviour)component_copy).SetEnabledInternal(behaviour.enabled);
				}
				map[component] = component_copy;
				pairs.Add(new KeyValuePair<Component, Component>(component, component_copy));
			}
			Transform source_transform = source.transform;
			Transform transform = copy.transform;
			transform.mLocalPosition = source_transform.mLocalPosition;
			transform.mLocalRotation = source_transform.mLocalRotation;
			transform.mLocalScale = source_transform.mLocalScale;
			if (parent != null)
			{
				transform.SetParentInternal(parent);
			}
			foreach (Transform child in source_transform.mChildren)
			{
				CopyObject(child.gameObject, transform, map, pairs);
			}
			return copy;
		}

		// Any other Object (ScriptableObject, Material, Sprite…): a new one with its serialized fields.
		static Object CloneAsset(Object original)
		{
			TextAsset text_asset = original as TextAsset;
			Object copy = text_asset != null ? new TextAsset(text_asset.bytes) : (Object)FieldSerializer.CreateInstance(original.GetType());
			FieldSerializer.CopyFields(original, copy, obj => obj, 0);
			copy.AfterClone(original);
			copy.name = original.name + "(Clone)";
			return copy;
		}
	}
}
