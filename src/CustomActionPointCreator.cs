/*
 * Turns a list of action settings edited in the Inspector into runtime action objects, then
 * attaches a controller that runs them. Create reads each CustomAction and uses its ActionType to
 * choose which setting struct to read. It builds one ICustomAction per entry, in list order,
 * inside a single row of a jagged array. It then creates a command object from a type name through
 * reflection. Finally it adds a CustomActionPointController to the same GameObject and initializes
 * it with that object's NavMeshObstacle components, the one command and the action row. The
 * mIsCreated flag makes every later call to Create return at once.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// ポイント生成クラス
/// </summary>
public class CustomActionPointCreator : MonoBehaviour
{
	//----------public変数----------
	//----------private, protected変数----------

	/// <summary>
	/// 命令の種類
	/// </summary>
	public enum TypeEnum
	{
		MovePlayer,//プレイヤーの移動
		PlayerAction,//プレイヤーのアクション
		BrUVAnimation,//BrUVアニメーション
		PlayAnimator,//アニメーター再生
		Fade,//フェード
		SwitchObjectActive,//オブジェクトのアクティブ状態の切り替え
		PlayEffect,//エフェクト再生
		MoveMap, //マップ移動
	};

	//生成済みか
	bool mIsCreated;

	//----------SerializeField変数----------
	[SerializeField]
	string mCommandTypeName;

	/// <summary>
	/// Create reads this array's Length directly, so it must be assigned before Create runs; entry
	/// i becomes slot i of the action row.
	/// </summary>
	[SerializeField]
	CustomAction[] mCustomActions;

	//--------------------------------------------------------------//
	//----------構造体
	//--------------------------------------------------------------//
	/// <summary>
	/// 命令
	/// </summary>
	[System.Serializable]
	public struct CustomAction
	{
		//---セット値
		public TypeEnum ActionType;//命令の種類
		/// <summary>
		/// Only the setting struct that matches ActionType is read; the others in the same entry
		/// are ignored for that action.
		/// </summary>
		public MovePlayer MovePlayerSetting;
		public PlayAction PlayActionSetting;
		public PlayBrUVAnimation PlayBrUVAnimationSetting;
		public PlayAnimator PlayAnimatorSetting;
		public Fade FadeSetting;
		public SwitchObjectActive SwitchObjectActiveSetting;
		public PlayEffect PlayEffectSetting;
		public MoveMap MoveMapSetting;
		/// <summary>
		/// IsWait is passed to every action constructor except the MoveMap one, which takes only
		/// the destination values.
		/// </summary>
		public bool IsWait;//終了まで待機
	}

	/// <summary>
	/// プレイヤー移動
	/// </summary>
	[System.Serializable]
	public struct MovePlayer
	{
		public Vector3 Destination;//目的地
		public Vector3 Direction;//プレイヤーの向き調整予定    
	}
	/// <summary>
	/// プレイヤーのアクション
	/// </summary>
	[System.Serializable]
	public struct PlayAction
	{
		public Define.Action.Id ActionId;
		public bool IsActivateItem;
		/// <summary>
		/// This index reaches the action only when IsActivateItem is true; otherwise the
		/// constructor without an item index is used.
		/// </summary>
		public int ActivateItemIndex;
	}
	[System.Serializable]
	public struct PlayBrUVAnimation
	{
		public BrUVAnimation TargetBrUVAnimation;
		public BrUVAnimation TargetBrUVAnimationObject;
		public BrUVAnimation[] BrUVAnimations;
		public int SelectBrUVAnimationIndex;
	}
	[System.Serializable]
	public struct PlayAnimator
	{
		public EventHandleableAnimator TargetAnimator;
		/// <summary>
		/// Create passes this hash, not a state name, to CustomActionPlayAnimator.
		/// </summary>
		public int AnimatorStateNameHash;
		public string[] AnimatorStateNames;
		public int AnimatorStateSelectIndex;
	}
	[System.Serializable]
	public struct Fade
	{
		/// <summary>
		/// The type is CustomActionFade's own enum, passed through unchanged.
		/// </summary>
		public CustomActionFade.TypeEnum Type;//種類
		public float FadeTime;//フェード時間
	}
	[System.Serializable]
	public struct SwitchObjectActive
	{
		public GameObject Object;//切り替えるオブジェクト
		public bool IsActive;//アクティブ状態
	}
	[System.Serializable]
	public struct PlayEffect
	{
		public Define.Effect.Id EffectId;
	}
	[System.Serializable]
	public struct MoveMap
	{
		public int DestinationMapId;//移動先
		public Vector3 DestinationPosition;//目的地
		public Vector3 DestinationDirection;//プレイヤーの向き調整    
	}
	//----------public関数----------
	/// <summary>
	/// 生成
	/// </summary>
	public void Create()
	{
		// Without this guard a second call would add a second CustomActionPointController to the
		// same GameObject.
		if (mIsCreated)
		{
			return;
		}

		CustomAction action;
		//命令
		ICustomAction[][] actions = new ICustomAction[1][];
		// There is one row only, sized to the number of settings, so the controller receives
		// exactly one action sequence, paired with the single command.
		actions[0] = new ICustomAction[mCustomActions.Length];

		//命令の作成
		for (int i = 0; i < mCustomActions.Length; ++i)
		{
			action = mCustomActions[i];
			switch (mCustomActions[i].ActionType)
			{
				case TypeEnum.MovePlayer:
					actions[0][i] = new CustomActionMovePlayer(action.MovePlayerSetting.Destination, action.MovePlayerSetting.Direction, action.IsWait);
					break;

				case TypeEnum.PlayerAction:
					//アイテムを使用する場合
					if (action.PlayActionSetting.IsActivateItem)
					{
						actions[0][i] = new CustomActionPlayerAction(action.PlayActionSetting.ActionId, action.PlayActionSetting.ActivateItemIndex, action.IsWait);
					}
					//アイテムを使用しない場合
					else
					{
						actions[0][i] = new CustomActionPlayerAction(action.PlayActionSetting.ActionId, action.IsWait);
					}
					break;

				case TypeEnum.BrUVAnimation:
					actions[0][i] = new CustomActionPlayBrUVAnimation(action.PlayBrUVAnimationSetting.TargetBrUVAnimation, action.IsWait);
					break;

				case TypeEnum.PlayAnimator:
					actions[0][i] = new CustomActionPlayAnimator(action.PlayAnimatorSetting.TargetAnimator, action.PlayAnimatorSetting.AnimatorStateNameHash, action.IsWait);
					break;

				case TypeEnum.Fade:
					actions[0][i] = new CustomActionFade(action.FadeSetting.Type, action.FadeSetting.FadeTime, action.IsWait);
					break;

				case TypeEnum.SwitchObjectActive:
					actions[0][i] = new CustomActionSwitchObjcetActive(action.SwitchObjectActiveSetting.Object, action.SwitchObjectActiveSetting.IsActive, action.IsWait);
					break;

				case TypeEnum.PlayEffect:
					// The effect position is this GameObject's position at the moment Create runs,
					// not a configured value; moving the object later does not change it.
					actions[0][i] = new CustomActionPlayEffect(action.PlayEffectSetting.EffectId, this.transform.position, action.IsWait);
					break;

				case TypeEnum.MoveMap:
					actions[0][i] = new CustomActionMoveMap(action.MoveMapSetting.DestinationMapId, action.MoveMapSetting.DestinationPosition, action.MoveMapSetting.DestinationDirection);
					break;
			}
		}

		//コマンド
		ICommand command = (ICommand)System.Activator.CreateInstance(System.Type.GetType(mCommandTypeName));

		//コンポーネントの追加
		CustomActionPointController pointController = this.gameObject.AddComponent<CustomActionPointController>();
		// The command passed here is created from mCommandTypeName through Type.GetType and
		// Activator.CreateInstance. The name must resolve to a type with a parameterless
		// constructor that implements ICommand. An unresolvable name yields null, and
		// CreateInstance then throws.
		pointController.Initialize(this.gameObject.GetComponents<NavMeshObstacle>(), new ICommand[]{command}, actions);
		// The flag is set last, so if anything above throws, a later Create call will try again.
		mIsCreated = true;
	}

	//----------private, protected関数----------
}
