/*
 * Represents a tilled tile. It builds the commands available on the tile, draws the ground sprite,
 * and shows any crop either as a still sprite or as a SpriteStudio growth animation. Commands that
 * change the crop call UpdateSprite back. The parameterless overload draws stills only. The bool
 * overload maps growth to an animation index and plays odd indices as an animation, whose end
 * switches to the following still. The SpriteStudio object is created when a crop first appears
 * and destroyed when the crop is gone. mCropSpritePos, set on creation, places both the still
 * sprite and the harvest effect.
 */
using System;
using UnityEngine;

/// <summary>
/// 耕地タイルを扱うクラスです。
/// </summary>
public class CultivatedGround : IGround
{
    // フィールド
    //// キャッシュ
    private Transform mParent;
    private GroundModel mGroundModel;
    private GroundSpriteController mGroundSpriteController;
    private CropSpriteController mCropSpriteController;
    private CropSpriteStudioController mCropSpriteStudioController;
    private GameObject mCropSpriteStudioObject;
    private DelayDeactivater mDelayDeactivater;

    private ICommand[] mCommands;
    /// <summary>
    /// World position where the crop is drawn. It is set only when a SpriteStudio object is
    /// created, and is reused for the still sprite and the harvest effect.
    /// </summary>
    private Vector3 mCropSpritePos;

    public void Initialize(Transform parent, GroundModel ground, Action change_type_callback, Action spawned_gathering_callback, Action updated_grounds_callback, Action<GroundModel, int, Type> executed_charge_command_callback, Action<WarpPointModel, bool, Action> moving_map_callback)
    {
        mParent = parent;
        mGroundModel = ground;
        // Crop commands get UpdateSprite so the tile redraws after they change the model.
        // Flattening reports through change_type_callback instead. Harvesting goes through
        // HarvestedCallback so the effect plays before the redraw.
        mCommands = new ICommand[] {
            new GroundFlattenCommand(ground, change_type_callback,executed_charge_command_callback),
            new GroundSowSeedCommand(ground,UpdateSprite, executed_charge_command_callback),
            new GroundWetCommand(ground,UpdateSprite, executed_charge_command_callback),
            new GroundMowCropCommand(ground,UpdateSprite, executed_charge_command_callback),
            new GroundReapCropCommand(ground,UpdateSprite, executed_charge_command_callback),
            new GroundHarvestCropCommand(ground,HarvestedCallback),
			new GroundFertilizeCommand(ground,UpdateSprite, executed_charge_command_callback),
			new GroundGrowCommand(ground,UpdateSprite),
        };
        // Both lookups include inactive children, since these controllers are deactivated while
        // unused.
        mGroundSpriteController = parent.GetComponentInChildren<GroundSpriteController>(true);
        mCropSpriteController = parent.GetComponentInChildren<CropSpriteController>(true);
        // The first draw goes through the parameterless overload, so no growth animation plays.
        UpdateSprite();
    }

    /// <summary>
    /// インスタンスを破棄します。
    /// </summary>
    public void Dispose()
    {
        // The ground sprite is a child of the parent and is only hidden; the crop animation object
        // is destroyed.
        SystemUtility.Deactivate(mGroundSpriteController);
        DestroyCropSprite();
    }

    /// <summary>
    /// 実行可能なコマンドを取得します。
    /// </summary>
    public ICommand[] GetCommands()
    {
        return mCommands;
    }

    /// <summary>
    /// スプライトを更新します。
    /// </summary>
    public void UpdateSprite()
    {
        // ルートController更新のみは育成演出なしにする。
        UpdateSprite(true);
    }

    public void ShowOutline()
    {
    }

    public void HideOutline()
    {
    }

    public bool CanActivateRangeMark()
    {
        return true;
    }

    /// <summary>
    /// スプライトを更新します。
    /// </summary>
    /// <param name="is_skip_grow_anim">成長段階による アニメーション or 静止画。trueで静止画再生。</param>
    public void UpdateSprite(bool is_skip_grow_anim)
    {
        if (mGroundModel == null)
        {
            return;
        }

        if (mGroundSpriteController != null)
        {
            mGroundSpriteController.UpdateSprite(mGroundModel.Type, mGroundModel.FertilizerId);
        }

        if (mGroundModel.HasCrop)
        {
            // The object is created on the first update that sees a crop. If the factory yields
            // nothing, the crop stays undrawn for this update.
            if (mCropSpriteStudioObject == null)
            {
                CreateCropSprite(mGroundModel.Crop.Id);
            }

            if (mCropSpriteStudioObject != null)
            {
                // Example: HarvestDays 6 and Step 4 at growth 4 give index 3 (animation) when
                // growth animation is allowed, and 4 (still) from the parameterless overload.
                var index = CropSpriteStudioController.CalcurateCropAnimationIndex(
                    mGroundModel.Crop.Growth,
                    mGroundModel.Crop.Master.HarvestDays,
                    mGroundModel.Crop.Master.Step,
                    is_skip_grow_anim
                );

                // 偶数番号で止め絵を再生 奇数番号でアニメーション再生。
                if ((index & 1) == 0)
                {
                    this.UpdateCropSprite(index, mGroundModel.Crop.IsWithered);

                }
                else
                {
                    // When this animation ends, the still at animation_index + 1 is shown.
                    this.PlayGrowAnimation(index);
                }
            }
        }
        else
        {
            // With no crop, the animation object is destroyed and the still sprite hidden.
            DestroyCropSprite();
        }
    }

    /// <summary>
    /// 作物のアニメーションを生成します。
    /// </summary>
    private void CreateCropSprite(int crop_id)
    {
        // The out parameter always overwrites mCropSpriteStudioController, even when no object is
        // returned.
        mCropSpriteStudioObject = SingletonMonoBehaviour<CropFactory>.Instance.CreateCropSpriteStudio(crop_id, out mCropSpriteStudioController);
        if(mCropSpriteStudioObject != null && mCropSpriteStudioController != null)
        { 
            mCropSpriteStudioObject.transform.SetParent(mParent, false);
            mCropSpriteStudioObject.transform.rotation = Camera.main.transform.rotation;
            // DEFAULT_ORTHO_SIZE / SCREEN_HEIGHT_HALF is world units per screen pixel for an
            // orthographic camera. Dividing by GRID_SIZE expresses that per grid cell, and 1.08
            // enlarges it slightly.
            mCropSpriteStudioObject.transform.localScale = Vector3.one * (Define.System.Camera.DEFAULT_ORTHO_SIZE / Define.Screen.SCREEN_HEIGHT_HALF / Define.Ground.GRID_SIZE * 1.08f);
            // Runs after parenting, rotation and scale so that GetCenterPosition reflects them.
            // This moves the Center child onto the tile's position.
            mCropSpriteStudioObject.transform.position += mParent.position - mCropSpriteStudioController.GetCenterPosition();
            mCropSpritePos = mCropSpriteStudioObject.transform.position;
            // The object is hidden again through DelayDeactivater. PlayGrowAnimation reactivates
            // it when an animation is needed.
            mDelayDeactivater = mCropSpriteStudioObject.GetComponent<DelayDeactivater>();
            mDelayDeactivater.DeactivateDelayed();
        }
        // The still sprite gets the same camera facing and position, and stays hidden until
        // UpdateCropSprite activates it.
        mCropSpriteController.transform.rotation = Camera.main.transform.rotation;
        mCropSpriteController.transform.position = mCropSpritePos;
        SystemUtility.Deactivate(mCropSpriteController);
    }

    /// <summary>
    /// 作物のアニメーションを破棄します。
    /// </summary>
    private void DestroyCropSprite()
    {
        if(mCropSpriteStudioObject != null)
        {
            // References are cleared so the next UpdateSprite that sees a crop creates a fresh
            // object.
            GameObject.Destroy(mCropSpriteStudioObject);
            mCropSpriteStudioObject = null;
            mCropSpriteStudioController = null;
            mDelayDeactivater = null;
        }
        SystemUtility.Deactivate(mCropSpriteController);
    }

    /// <summary>
    /// 作物の画像を更新します。
    /// </summary>
    private void UpdateCropSprite(int animation_index, bool is_withered)
    {
        if (!mGroundModel.HasCrop)
        {
            return;
        }

        if (mGroundModel.Crop.Master == null)
        {
            return;
        }

        // Example: index 4 shows sprite_id + 2.
        SystemUtility.Activate(mCropSpriteController);
        // アニメーション前はフレーム番号が二倍になる。
        mCropSpriteController.UpdateSprite(
            mGroundModel.Crop.Master.AtlasId,
            mGroundModel.Crop.Master.SpriteId,
            animation_index >> 1,
            is_withered
        );
        if (is_withered)
        {
            // The withered sprite is moved to its parent's origin instead of staying at
            // mCropSpritePos.
            mCropSpriteController.transform.localPosition = Vector3.zero;
        }
        // Hides the animation object so that only the still shows. This needs mDelayDeactivater,
        // which is set in CreateCropSprite.
        mDelayDeactivater.DeactivateDelayed();
    }

    /// <summary>
    /// 成長のアニメーションを再生します。
    /// </summary>
    private void PlayGrowAnimation(int animation_index)
    {
        // Shows the animation object and hides the still while it plays.
        SystemUtility.Activate(mCropSpriteStudioObject);
        mCropSpriteStudioController.PlayAnimation(animation_index, () =>
        {
            this.UpdateCropSprite(animation_index + 1, false);
        });
        SystemUtility.Deactivate(mCropSpriteController);
    }

    /// <summary>
    /// 収穫のエフェクトを再生します。
    /// </summary>
    private void PlayEffect(Define.Effect.Id effect_id)
    {
        SingletonMonoBehaviour<EffectFactory>.Instance.Create(
            (int)effect_id,
            (EffectController effect) =>
            {
                if (effect == null)
                {
                    return;
                }

                // The effect appears where the crop was drawn.
                effect.SetPosition(mCropSpritePos);
                effect.Play();
            },
            false
        );
    }

    /// <summary>
    /// 収穫完了時のコールバックです。
    /// </summary>
    private void HarvestedCallback()
    {
        this.PlayEffect(Define.Effect.Id.HarvestCrop);
        // Redraws from the model, which removes the crop visuals if the harvest left the tile
        // without a crop.
        this.UpdateSprite();
    }
}
