/*
 * Builds the player character on wake-up: it creates the unit, attaches the air gun item, turns on
 * the shadow and asynchronously creates a fire effect that is kept stopped until needed.
 * UpdateAnimation is the entry the game states use to play an action and then, once it finishes, a
 * follow-up action. Along the way it shows the gun on ShootStart, removes it after ShootEnd and
 * plays the effect on Shoot. mCurrentAction blocks repeated requests for the same action, but
 * Shoot is never stored, so every shot plays again.
 */
using UnityEngine;

/// <summary>
/// 射的
/// プレイヤー制御クラス
/// </summary>
public class ShootingPlayerController : MonoBehaviour
{
    #region Define
    /// <summary>
    /// エフェクトのID
    /// </summary>
    private static readonly int FIRE_EFFECT = 200200000;
    #endregion
    #region Private
    /// <summary>
    /// ユニット表示
    /// </summary>
    private UnitController mUnitController;
    /// <summary>
    /// 現在のアニメーション
    /// </summary>
    private Define.Action.Id mCurrentAction;
    /// <summary>
    /// 射撃エフェクト
    /// </summary>
    private EffectController mEffectController;
    #endregion

    /// <summary>
    /// プレハブ
    /// </summary>
    public UnitController UnitController
    {
        get { return mUnitController; }
    }

    #region UnityMethod
    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        mUnitController = SingletonMonoBehaviour<UnitFactory>.Instance.CreateCharacter(100, 0, transform);
        if (mUnitController == null)
        {
            xLog.Error(LogTag.MiniGame, "ファクトリからShootingPlayer取得失敗");
        }
        //銃にエアガン設定
        SingletonMonoBehaviour<UnitFactory>.Instance.AddItem(Define.Item.ID_AIR_GUN, UnitNodeHolder.TypeEnum.Gun_loc, mUnitController, null, false);
        //影描画
        mUnitController.ActivateShadow();
        //エフェクト生成
        SingletonMonoBehaviour<EffectFactory>.Instance.Create(FIRE_EFFECT, (EffectController effect) =>
        {
            if (effect == null)
            {
                // If the factory returns null, mEffectController stays null and PlayEffect then
                // does nothing.
                return;
            }
            mEffectController = effect;
            mEffectController.Stop();
        }
        );
    }
    #endregion

    #region PublicMethod
    /// <summary>
    /// アニメーションの更新
    /// </summary>
    /// <param name="id">アニメーションID</param>
    public void UpdateAnimation(Define.Action.Id id, Define.Action.Id end_id)
    {
        //リクエストがきたアニメーションが現在のアニメーションと同じなら終了
        if (mCurrentAction == id)
        {
            // A repeated request is dropped completely: the action, the follow-up and the item
            // changes are all skipped.
            return;
        }

        //銃登場時エアガン追加
        if (id == Define.Action.Id.ShootStart)
        {
            mUnitController.ActivateItem(Define.Item.ID_AIR_GUN);
        }

        //射撃時エフェクト
        if (id == Define.Action.Id.Shoot)
        {
            PlayEffect();
        }
        //アニメーション再生
        mUnitController.PlayAction(id, Define.Action.TRANSITION_DURATION, () =>
        {
            //遷移先の指定がない場合は終了
            if (end_id == Define.Action.Id.None)
            {
                // With None as the follow-up, the finished action is left as it is.
                return;
            }
            //銃が入っていた場合エアガン削除
            if (id == Define.Action.Id.ShootEnd)
            {
                // The gun is removed only after ShootEnd has finished and just before the
                // follow-up plays, so it stays visible while the gun is being lowered.
                mUnitController.DeactivateItem(Define.Item.ID_AIR_GUN);
            }
            mUnitController.PlayAction(end_id, Define.Action.TRANSITION_DURATION);
        }
        );
        //ステート判定
        if (id != Define.Action.Id.Shoot)
        {
            // Because Shoot is not recorded, mCurrentAction stays at ShootStart between shots. The
            // sequence ShootStart, Shoot, Shoot, ShootEnd therefore passes the same-action check
            // every time.
            mCurrentAction = id;
        }
    }
    /// <summary>
    /// 射撃時エフェクト再生
    /// </summary>
    private void PlayEffect()
    {
        if (mEffectController == null)
        {
            return;
        }
        // The effect is placed at the gun node plus FIRE_EFFECT_OFFSET and takes the player's
        // rotation before it plays.
        mEffectController.SetPosition(mUnitController.GetNode(UnitNodeHolder.TypeEnum.Gun_loc).transform.position + Define.Shooting.FIRE_EFFECT_OFFSET);
        mEffectController.SetRotation(transform.rotation);
        mEffectController.Play(true);
    }
    #endregion
}
