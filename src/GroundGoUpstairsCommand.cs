/*
 * Climbs from a rope tile in a mine back up to the map above. When the current map is a mine and
 * the tile is a Rope, Execute builds a warp point at the upper map's hole tile and passes it to
 * the map-move callback. The player therefore reappears at the hole that leads down again. If the
 * command is not valid, it returns false without side effects.
 */
using System;
using UnityEngine;

//=========================================
// 地面の採掘階を登るコマンド
//=========================================
public class GroundGoUpstairsCommand : AbstractCommand
{
    // 情報モデル
    private GroundModel mGround;

    // マップ移動ハンドラー
    private Action<WarpPointModel, bool, Action> mMovingMapCallback;

    //=========================================
    // コンストラクタ
    //=========================================
    public GroundGoUpstairsCommand(GroundModel ground, Action<WarpPointModel, bool, Action> moving_map_callback) {
        mGround = ground;
        mMovingMapCallback = moving_map_callback;
    }

    //=========================================
    // 実行
    //=========================================
    public override bool Execute(out ResponseModel response)
    {
        response = null;
        if (IsValid()) {
            // マップ上昇処理
            MapModel map = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap;
            MapModel upper_map = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap(map.Master.UpperMapId);        
            // The spawn position is read from the upper map's mine area at HoleIndex, so that map
            // needs a mine area whose Grounds include that index.
            WarpPointModel warp_point = new WarpPointModel (null, map.Master.UpperMapId, upper_map.MineArea.Grounds [upper_map.HoleIndex].Position, Vector3.zero);

            // マップ移動
            if (null != mMovingMapCallback) {
                // The map change happens only through the callback. Without one, true is still
                // returned and the player does not move.
                mMovingMapCallback (warp_point, false, null);
            }
            return true;
        }
        return false;
    }

    //==============================================
    // コマンドの名称取得
    //==============================================
    public override string GetCommandName() {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5005_0000);
    }

    //==============================================
    // ボタン取得
    //==============================================
    public override int GetButton() {
        return 12;
    }

    //=========================================
    // 農場ステート取得
    //=========================================
    public override Define.Scene.Farm.StateEnum GetState() {
        // アクション状態
        return Define.Scene.Farm.StateEnum.Action;
    }

    //=========================================
    // 有効か
    //=========================================
    public override bool IsValid() {
        if (null == mGround) {
            return false;
        }
        // Both conditions are checked at call time, against the current map and the tile's current
        // type.
        return SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.IsMine && mGround.Type == Define.Ground.TypeEnum.Rope;
    }
}
