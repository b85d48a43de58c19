/*
 * Maps each value of enum T to the transform in a GameObject's hierarchy whose name equals that
 * value's name. Entries are keyed by the value's integer form and are collected once, in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ノードホルダー
/// </summary>
public class NodeHolder<T> where T : IConvertible
{
	private Dictionary<int, Transform> mNodes;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public NodeHolder(GameObject target, int capacity)
	{
		mNodes = new Dictionary<int, Transform>(capacity);

		AddNodes(target);
	}

	/// <summary>
	/// ノード取得
	/// </summary>
	public Transform GetNode(T type)
	{
		return SystemUtility.GetValue(mNodes, type.ToInt32(null));
	}

	/// <summary>
	/// ノード存在チェック
	/// </summary>
	public bool HasNode(T type)
	{
		return mNodes.ContainsKey(type.ToInt32(null));
	}

	/// <summary>
	/// ノード取得
	/// </summary>
	public Transform[] GetNodes()
	{
		return SystemUtility.ValueToArray(mNodes);
	}

	/// <summary>
	/// ノード追加
	/// </summary>
	private void AddNodes(GameObject target)
	{
		if (target == null) {
			return;
		}

		Transform[] transforms = target.GetComponentsInChildren<Transform>();
		if (transforms == null) {
			return;
		}

		// Enum.GetValues requires T to be an enum type.
		T[] key_types = (T[])Enum.GetValues(typeof(T));
		for (int i = 0; i < key_types.Length; ++i) {
			// A value whose integer already has an entry is skipped, so enum aliases sharing a
			// number keep the match found for the first name.
			if (mNodes.ContainsKey(key_types[i].ToInt32(null))) {
				continue;
			}
			string name = key_types[i].ToString(null);
			for (int j = 0; j < transforms.Length; ++j) {
				if (transforms[j].name == name) {
					mNodes.Add(key_types[i].ToInt32(null), transforms[j]);
				}
			}
		}
	}
}
