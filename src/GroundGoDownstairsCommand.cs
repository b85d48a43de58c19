/*
 * Descends from a hole tile in a mine, either by warping to the lower map or by advancing the
 * current mine to its next floor behind a fade. Execute requires a valid hole on a mine map and a
 * player that is not frozen. On the bottom floor, it builds a warp point at the lower map's rope
 * tile and passes it to the map-move callback. Otherwise, it disables input, fades out, advances
 * the floor, resets player collisions, fires the update callback, fades back in, refreshes the
 * area text and re-enables input.
 */
using System;
using UnityEngine;

//=========================================
// 地面の採掘階を降りるコマンド
//=========================================
public class GroundGoDownstairsCommand : AbstractCommand
{
    // 情報モデル
    private GroundModel mGround;

    // 終了ハンドラー
    private Action mUpdatedCallback;

    // マップ移動ハンドラー
    private Action<WarpPointModel, bool, Action> mMovingMapCallback;

    //=========================================
    // コンストラクタ
    //=========================================
    public GroundGoDownstairsCommand(GroundModel ground, Action updated_callback, Action<WarpPointModel, bool, Action> moving_map_callback) {
        mGround = ground;
        mUpdatedCallback = updated_callback;
        mMovingMapCallback = moving_map_callback;
    }

    //=========================================
    // 実行
    //=========================================
    public override bool Execute(out ResponseModel response)
    {
        response = null;

        // The player is looked up on every run. If none is found, the command does nothing and
        // returns false.
        FarmPlayerController player = MonoBehaviour.FindObjectOfType<FarmPlayerController> ();

        // 有効か、プレイヤーが拘束終了しているか
        if (IsValid() && null != player && false == player.IsFreeze)
        {
            MapModel map = SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap;
            // Once the bottom floor is reached, the descent becomes a real map change instead of
            // an in-place floor change.
            if (true == map.IsArrivedBottomFloor)
            {
                // 最下層に到達していたら下のマップのロープ位置へのワープ地点を作成
                MapModel lower_map = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetMap (map.Master.LowerMapId);
                // The spawn point is the lower map's rope tile, which pairs with the upstairs
                // command that starts from a Rope tile.
                Vector3 lower_map_spawn_pos = lower_map.MineArea.Grounds [lower_map.RopeIndex].Position;
                WarpPointModel warp_point = new WarpPointModel (null, map.Master.LowerMapId, lower_map_spawn_pos, Vector3.zero);            
                
                // マップ移動
                if (null != mMovingMapCallback) {
                    // Without a map-move callback nothing happens, yet true is still returned.
                    mMovingMapCallback (warp_point, false, null);
                }
            }else{
                // 暗転(画面外でマップ変更)
                SingletonMonoBehaviour<InputManager>.Instance.DisableInput ();
                // Input stays disabled until the fade-in callback, so no input is handled while
                // the floor is swapped; the fade out and the fade in each take 0.5.
                SingletonMonoBehaviour<FadeManager>.Instance.FadeOut (0.5f, ()=> {
                    // 次のマップを引き出して、現在のマップをそれに変更
                    map.ProgressMineFloor ();

                    // プレイヤーあたり判定リセット
                    if(null != player){
                        // Collisions are cleared so objects detected on the previous floor are not
                        // kept.
                        player.CollisionDetector.Clear();
                    }

                    // ハンドラー発火
                    if (null != mUpdatedCallback) {
                        // This fires while the screen is still dark, so any rebuild it triggers
                        // finishes before the fade-in.
                        mUpdatedCallback ();
                    }

                    // 明転(画面内でマップ変更演出)
                    SingletonMonoBehaviour<FadeManager>.Instance.FadeIn (0.5f, ()=>{
                        FarmTopUIController fmt = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
                        if(null != fmt){
                            fmt.UpdateAreaText();
                        }
                                                
                        SingletonMonoBehaviour<InputManager>.Instance.EnableInput ();
                    });
                });
            }
            // true is returned immediately, before either fade has finished.
            return true;
        }

        return false;
    }

    //==============================================
    // コマンドの名称取得
    //==============================================
    public override string GetCommandName() {
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5004_0000);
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
        return SingletonMonoBehaviour<UserManager>.Instance.User.CurrentMap.IsMine && mGround.Type == Define.Ground.TypeEnum.Hole;
    }
}
