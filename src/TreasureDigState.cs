/*
 * Plays the dig action on the chip the Play state last reported and routes the game by what was
 * buried there. SetColidedObjectCallback stores that chip. BeginCallback disables input and starts
 * the hoe animation. PickelActionCallback runs when the animation ends; it digs the chip and picks
 * the next state: Show for Gold, Play with an icon and sound for other items, and plain Play for
 * nothing.
 */
using UnityEngine;

public class TreasureDigState : IMiniGameState
{
    private TreasurePlayerController mPlayerController;
    private System.Action<Define.Treasure.StateEnum> mChangeStateCallback;
    private ICommandHolderObject mCollidedObject;
    private EffectController mEffectController;
    private TreasureUIController mUIController;

    public TreasureDigState(
        System.Action<Define.Treasure.StateEnum> callback,
        TreasurePlayerController player, TreasureBGController background, 
        TreasureUIController ui_controller)
    {
        mPlayerController = player;
        mChangeStateCallback = callback;
        mUIController = ui_controller;

        // エフェクトロード
        SingletonMonoBehaviour<EffectFactory>.Instance.Create(Define.Treasure.DIG_EFFECT_ID, (effect) =>
        {
            // The effect is created through a callback and kept stopped here until a dig plays it.
            mEffectController = effect;
            mEffectController.Stop(false);
        });
    }

    public void BeginCallback()
    {
        // Input is disabled first, for the length of the animation.
        SingletonMonoBehaviour<InputManager>.Instance.DisableInput();

        if (mPlayerController == null)
        {
            mChangeStateCallback(Define.Treasure.StateEnum.Play);
            return;
        }

        // With no reported chip there is nothing to dig, so control goes straight back to Play.
        if (mCollidedObject == null)
        {
            mChangeStateCallback(Define.Treasure.StateEnum.Play);
            return;
        }

        // The effect is moved to the chip before the animation starts, so it plays in place when
        // the hoe finishes.
        mEffectController.SetLocalPosition(mCollidedObject.LocalPosition);

        mPlayerController.UnitController.ActivateItem(Define.Treasure.DIG_ITEM_ID, false); // PickelItemの表示
        mPlayerController.PlayAction(Define.Action.Id.Hoe00, PickelActionCallback); // Pickelのアクションを再生

        mUIController.HideIndicator();
    }

    public void Update()
    {
    }

    public void EndCallback()
    {
        // Hides the hoe item whenever the state is left.
        mPlayerController.UnitController.DeactivateItem(Define.Treasure.DIG_ITEM_ID, false);
    }

    public void InputButtonDownCallback(InputButtonModel buttons)
    {
    }

    public void InputButtonUpCallback(InputButtonModel buttons)
    {
    }

    public void InputAnalogStickLCallback(Vector2 state)
    {
    }

    public void InputAnalogStickLReleaseCallback()
    {
    }

    public void SetColidedObjectCallback(ICommandHolderObject obj)
    {
        mCollidedObject = obj;
    }

    private void PickelActionCallback()
    {
        mPlayerController.PlayAction(Define.Action.Id.HoeEnd00, () => 
        {
            mPlayerController.PlayAction(Define.Action.Id.Idle);
        });
        mPlayerController.UnitController.DeactivateItem(Define.Treasure.DIG_ITEM_ID, false); // PickelItemの非表示
        mEffectController.Play();

        // チップの処理
        ResponseModel response = null;
        // A chip's only command is its TreasureDigCommand, whose Execute adds the score, shows a
        // hole and marks the chip as no longer diggable, all before Born is read below.
        mCollidedObject.Commands[0].Execute(out response);
        TreasureGroundChipController controller = mCollidedObject as TreasureGroundChipController;

        if(controller == null)
        {
            // タイムアウト等の処理
            mChangeStateCallback(Define.Treasure.StateEnum.Play);
            return;
        }

        //-------------------------------
        // 埋まっていたものによって移動先が変化する 
        //-------------------------------
        if(controller.Born == Define.Treasure.BornEnum.Gold)
        {
            // Gold leads to the Show state instead of the pickup icon.
            mChangeStateCallback(Define.Treasure.StateEnum.Show); // 移動先が最高品のプレハブ制作
        }
        else if(controller.Born != Define.Treasure.BornEnum.None)
        {
            mUIController.ShowGetIcon(controller.Born, mPlayerController.LocalPosition);
            SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(Define.Treasure.GetBornSe(controller.Born));
            mChangeStateCallback(Define.Treasure.StateEnum.Play);
        }
        else
        {
            // Nothing
            mChangeStateCallback(Define.Treasure.StateEnum.Play);
        }
    }
}
