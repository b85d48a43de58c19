/*
 * Fishing command for an underground spot that has no fishing point placed in the scene. Its
 * constructor builds a FishingPointController on a new child object far above the parent and gives
 * it fixed bait and spot ids. The rest mirrors the ordinary fishing command, except that IsValid
 * requires the underground rod in hand and an outdoor current map.
 */
using System;
using UnityEngine;

/// <summary>
/// 地下釣りコマンド
/// </summary>
public class UnderGroundFishingCommand : AbstractCommand
{
	FishingPointController mFishingPointController;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="parent"></param>
	public UnderGroundFishingCommand( Transform parent )
	{
		if ( parent == null )
		{
			// With a null parent no point is built and FishingPoint stays null.
			return;
		}

		GameObject game_object = new GameObject("UnderGroundFishingPoint");

		// Adding the SphereCollider first satisfies the RequireComponent(Collider) on
		// FishingPointController.
		game_object.AddComponent<SphereCollider>();

		// 親を設定
		game_object.transform.SetParent( parent, false );

		// この領域に釣り場が配置されることはほぼないであろう
		game_object.transform.localPosition = Vector3.up * 1000f;

		// 地下釣り場を作成
		mFishingPointController = SystemUtility.AddComponentWithoutOverlap<FishingPointController>( game_object );

		// ダミー集魚剤を配置する
		mFishingPointController.SetGroundBait( 900001000 );

		// Idも書き換える
		mFishingPointController.SetFishingPointId( 900 );
	}

	/// <summary>
	/// 釣り場の取得
	/// </summary>
	public FishingPointController FishingPoint
	{
		get { return mFishingPointController; }
	}

	/// <summary>
	/// 釣りを行います
	/// </summary>
	public override bool Execute( out ResponseModel response )
	{
		response = null;

		if ( IsValid() )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// コマンド名取得
	/// </summary>
	public override string GetCommandName()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Command.ID_5043_0000 );
	}

	/// <summary>
	/// ボタン取得
	/// </summary>
	public override int GetButton()
	{
		// Xボタン
		return ( int )Define.VirtualController.ButtonType.X;
	}

	/// <summary>
	/// Action取得
	/// </summary>
	public override ActionModel[] GetActions()
	{
		return new ActionModel[] { new ActionModel( Define.Action.Id.None, SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() ) };
	}

	public override Define.Scene.Farm.StateEnum GetState()
	{
		return Define.Scene.Farm.StateEnum.Fishing;
	}

	public override bool CanExecute()
	{
		// インベントリの空きがあるか？
		return !SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.IsFull();
	}

	public override string GetWarningMessage()
	{
		return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Narration.ID_6000_0000 );
	}

	public override bool IsValid()
	{
		MapMasterModel map_model = SingletonMonoBehaviour<MasterManager>.Instance.MapMaster.GetMap(SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMapId);

		// The held item must be the underground rod and the current map, looked up in MapMaster by
		// the user's current map id, must be outdoors.
		return SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() == Define.Item.ID_UNDERGROUND_FISHING_ROD
			   && map_model.IsOutdoor;
	}
}
