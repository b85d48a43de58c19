/*
 * Manages one hurdle obstacle. Initialize spawns its model under this object. SetDestroy, called
 * when a horse hits it, disables its box colliders, plays the break sound and starts a half-second
 * countdown. During that countdown Update blinks the renderers, then deactivates the hurdle.
 */
using UnityEngine;

/// <summary>
/// 障害物コントローラ
/// </summary>
public class HorseRaceHurdleController : MonoBehaviour
{
	[SerializeField]
	/// <summary>
	/// コンテンツコントローラー
	/// </summary>
	private HorseRaceContentsController mContentsController = null;

	/// <summary>
	/// 障害物のPrefabパス
	/// </summary>
	private static readonly string	ITEM_PATH		= "Prefabs/Mgitem/pre_mgitem_5000";
	
	/// <summary>
	/// 破壊完了時間
	/// </summary>
	private float mDestroyTime = 0.0f;

	/// <summary>
	/// 点滅周期
	/// </summary>
	private float mBlinkTime = 0.0f;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		SystemUtility.CreateGameObject(ITEM_PATH,transform);

		mDestroyTime = 0.0f;
		mBlinkTime = 0.0f;
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		// 破壊中は点滅しながら時間をカウント
		if (mDestroyTime > 0.0f)
		{
			// 一定周期で表示を変更
			mBlinkTime += Time.deltaTime;

			// The renderers flip every 0.05 seconds, giving about ten flips in the 0.5 seconds set
			// by SetDestroy.
			if (mBlinkTime >= 0.05f)
			{
				mBlinkTime = 0.0f;

				// 点滅
				Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
				foreach (Renderer renderer in renderers)
				{
					renderer.enabled = !renderer.enabled;
				}
			}

			mDestroyTime -= Time.deltaTime;
			if (mDestroyTime <= 0.0f)
			{
				SystemUtility.Deactivate(this);
			}
		}
	}

	/// <summary>
	/// 破壊
	/// </summary>
	public void SetDestroy()
	{
		mDestroyTime = 0.5f;
		mBlinkTime = 0.0f;

		// 本体のコライダーを無効にする
		BoxCollider[] colliders = gameObject.GetComponentsInChildren<BoxCollider>();
		// Every box collider under this object is switched off, so horses stop registering hits on
		// this hurdle while it blinks.
		foreach (BoxCollider collider in colliders)
		{
			collider.enabled = false;
		}
		
		// 破壊SE
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(
			mContentsController.HurdleBreakSE
		);
	}
}
