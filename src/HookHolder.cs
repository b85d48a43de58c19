/*
 * Pools hooks per map id: each map has a queue of free hooks, and one shared dictionary holds the
 * hooks handed out, keyed by hook id. SetupHooks reads child transforms named "map_<n>", collects
 * the HookCreator components under each one and turns names of the form "hook_<n>" into ids.
 * TryGetHook moves a matching hook from its queue into the used set, ReturnHook moves it back by
 * id, and GetMaxHook counts both. A hook that is taken and never returned stays out of its queue.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// フック保持
/// </summary>
public class HookHolder
{
	//全フック
	Dictionary<int, Queue<HookModel>> mHooks = new Dictionary<int, Queue<HookModel>>();
	
	//使用中のフック
	Dictionary<int, HookModel> mUsedHooks = new Dictionary<int, HookModel>();

	//文字列構築用
	StringBuilder mStringBuilder = new StringBuilder();
	
	//--------------------------------------------------------------//
	//----------public関数
	//--------------------------------------------------------------//
	/// <summary>
	/// フックの設置
	/// </summary>
	/// <param name="node"></param>
	public void SetupHooks(Transform node)
	{
		for (int i = 0; i < node.childCount; ++i)
		{
			int map_id = 0;
			Transform child_t = node.GetChild(i);
            // NameToId removes every occurrence of the prefix, so "map_3" gives 3; names that are
            // not numeric after that are skipped.
            if (!int.TryParse(NameToId(child_t.name, "map_"), out map_id))
			{
				continue;
			}

			AddHooks(map_id, child_t);
		}
	}
	
	/// <summary>
	/// フック取得
	/// </summary>
	/// <param name="map_id"></param>
	/// <returns></returns>
	public bool TryGetHook(int map_id, Define.Hook.Attribute attribute, out HookModel hook, Define.Hook.Attribute excepted_attribute = Define.Hook.Attribute.None)
	{
		//除外カテゴリを追加
		excepted_attribute |= Define.Hook.Attribute.Private | Define.Hook.Attribute.Hidden;
		// Private and Hidden hooks are always excluded; Entrance hooks are excluded unless
		// Entrance is among the requested attributes.
		if (!BitUtility.Has(attribute, Define.Hook.Attribute.Entrance))
		{
			excepted_attribute |= Define.Hook.Attribute.Entrance;
		}

		hook = null;
		//未使用のフック
		Queue<HookModel> hooks = SystemUtility.GetValue(mHooks, map_id);
		if (hooks == null || hooks.Count == 0)
		{
			return false;
		}

		//検索
		for (int i = 0; i < hooks.Count; ++i)
		{
			// Each checked hook is dequeued and, if not taken, enqueued again. The count stays the
			// same, so every hook is visited once, and a failed search leaves the queue in its
			// original order.
			HookModel current_hook = hooks.Dequeue();
			//除外属性ではなく、使用したい属性
			if (!BitUtility.Has(current_hook.Attribute, excepted_attribute)
				&& 
				(
				attribute == Define.Hook.Attribute.None 
				|| 
				BitUtility.Has(current_hook.Attribute, attribute)
				)
				)
			{
				hook = current_hook;
				// Dictionary.Add throws if a hook with the same id is already in use.
				mUsedHooks.Add(hook.Id, hook);
				return true;
			}

			//戻す
			hooks.Enqueue(current_hook);
		}
		
		return false;
	}
	/// <summary>
	/// Finds a hook by exact id, taking the queue from the map id that ConvertHookIdToMapId derives
	/// from the hook id.
	/// </summary>
	public bool TryGetHook(int hook_id, out HookModel hook)
	{
		hook = null;
		//未使用のフック
		Queue<HookModel> hooks = SystemUtility.GetValue(mHooks, Define.Hook.ConvertHookIdToMapId(hook_id));
		if (hooks == null || hooks.Count == 0)
		{
			return false;
		}
		
		//検索
		for (int i = 0; i < hooks.Count; ++i)
		{
			HookModel current_hook = hooks.Dequeue();
			//見つかった
			if (current_hook.Id == hook_id
			)
			{
				hook = current_hook;
				mUsedHooks.Add(hook.Id, hook);
				return true;
			}
			
			//戻す
			hooks.Enqueue(current_hook);
		}
		
		return false;
	}
	
	/// <summary>
	/// フック返却
	/// </summary>
	/// <param name="hook_id"></param>
	public void ReturnHook(int hook_id)
	{
		//見つからない
		HookModel hook = SystemUtility.GetValue(mUsedHooks, hook_id);
		// An id that is not in use is ignored.
		bool result = mUsedHooks.Remove(hook_id);
		if (result == false)
		{
			return;
		}
		
		Queue<HookModel> hooks = SystemUtility.GetValue(mHooks, Define.Hook.ConvertHookIdToMapId(hook_id));
		if (hooks == null)
		{
			return;
		}

		// The returned hook goes to the back of its queue, so hooks are handed out in rotation.
		hooks.Enqueue(hook);
	}

	/// <summary>
	/// 属性で割合占める最大数取得
	/// </summary>
	/// <param name="map_id"></param>
	/// <param name="attribute"></param>
	/// <returns></returns>
	public int GetMaxHook(int map_id, Define.Hook.Attribute attribute = Define.Hook.Attribute.None, Define.Hook.Attribute excepted_attribute = Define.Hook.Attribute.None)
	{
		//除外カテゴリを追加
		excepted_attribute |= Define.Hook.Attribute.Private | Define.Hook.Attribute.Hidden;
		if (!BitUtility.Has(attribute, Define.Hook.Attribute.Entrance))
		{
			excepted_attribute |= Define.Hook.Attribute.Entrance;
		}

		int hook_num = 0;
		int used_num = 0;

		//現状入っているフック
		Queue<HookModel> hooks = SystemUtility.GetValue(mHooks, map_id);
		if (hooks != null)
		{
			foreach(HookModel hook in hooks)
			{
				if (!BitUtility.Has(hook.Attribute, excepted_attribute)
					&&
					(
					attribute == Define.Hook.Attribute.None
					||
					BitUtility.Has(hook.Attribute, attribute)
					)
					)
				{
					hook_num++;
					continue;
				}
			}
		}

		//使用中フック
		foreach(KeyValuePair<int, HookModel> pair in mUsedHooks)
		{
			// In-use hooks are filtered only by map id and the excluded flags, not by the
			// requested attribute.
			if (map_id == pair.Value.MapId
				&&
				!BitUtility.Has(pair.Value.Attribute, excepted_attribute)
				)
			{
				used_num++;
			}
		}

		return hook_num + used_num;
	}
	//--------------------------------------------------------------//
	//----------private関数
	//--------------------------------------------------------------//
	private void AddHooks(int map_id, Transform node)
	{
		if (node == null)
		{
			return;
		}
		//フック生成
		var creators = node.GetComponentsInChildren<HookCreator>();
		Queue<HookModel> new_hooks = new Queue<HookModel>(creators.Length);
		for (int i = 0; i < creators.Length; ++i)
		{
			//フックIDを取得
			int hook_id = 0;
			if (!int.TryParse(NameToId(creators[i].name, "hook_"), out hook_id))
			{
				continue;
			}
			//フック作成
			new_hooks.Enqueue(creators[i].CreateHook(hook_id));
		}
		
		//登録
		mHooks.Add(map_id, new_hooks);
	}

	private string NameToId(string name, string prefix)
	{
		// The shared builder is cleared before each use, so the result holds only this name.
		mStringBuilder.Length = 0;
        mStringBuilder.Append(name).Replace(prefix, string.Empty);
		return mStringBuilder.ToString();
	}

	private string BuildString(string format, params object[] args)
	{
		mStringBuilder.Length = 0;
		mStringBuilder.AppendFormat(format, args);
		return mStringBuilder.ToString();
	}
}
