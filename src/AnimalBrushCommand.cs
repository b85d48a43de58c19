/*
 * Brushing command for a farm animal, valid only while the user holds the brush item. On the first
 * brushing, Execute stops the animal's automatic movement and events, plays an idle action whose
 * callback turns automatic movement back on, and returns a message with the animal's nickname
 * tagged with the brush item. On later calls it only calls Brush again, and Execute returns true
 * in both cases.
 */
using UnityEngine;

/// 家畜のブラシコマンド
public class AnimalBrushCommand : AbstractCommand {
	
	#region 定数
    #endregion

    #region 変数

    private AnimalModel mAnimal;

    private AnimalController mAnimalController;
    
    /// <summary>
    /// Optional callback called inside Execute's first-brushing branch.
    /// </summary>
    private System.Action mExecutedCallback;
    #endregion

    #region プロパティ
    #endregion

    #region Public   

    public AnimalBrushCommand( AnimalModel animal, AnimalController controller, System.Action executed_callback ){
        this.mAnimal = animal;
        this.mAnimalController = controller;
        this.mExecutedCallback = executed_callback;
    }
   
    public override bool Execute( out ResponseModel response ){
        response = null;

        if( !this.mAnimal.IsBrushed ){
            //ブラッシング
            this.mAnimal.Brush();
            
            // ブラシ初実行
            if( this.mExecutedCallback != null && !this.mAnimal.IsBrushed ){
                // Runs only when Brush() has left IsBrushed false, and before IsBrushed is forced
                // to true below.
                this.mExecutedCallback();
            }

            // 2回目以降の呼び出しを防ぐ
            this.mAnimal.IsBrushed = true;
            
            // 自動移動を止める
            this.mAnimalController.IsAutoMoveAction = false;
            
            // 先にイベントを止める
            this.mAnimalController.UnitController.ClearEvent();
            
            // 座るアクションを呼び立ち上がる
            this.mAnimalController.UnitController.PlayAction(
                Define.Action.Id.Idle2,
                Define.Action.TRANSITION_DURATION,
                delegate(){ this.mAnimalController.IsAutoMoveAction = true; },
                null );
                
            // Formats the master text with the animal's nickname as argument 0.
            response = new ResponseModel( string.Format( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Command.ID_5015_0001), this.mAnimal.NickName ) );
            response.SetItemId( Define.Item.ID_BRUSH );
        } else {
            //ブラッシング
            this.mAnimal.Brush();
        }

        return true;
    }
    
    public override string GetCommandName(){
        return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Command.ID_5015_0000 );
    }

    public override int GetButton(){
        return 25;
    }
    
    public override ActionModel[] GetActions(){
        return new ActionModel[]{
            new ActionModel( Define.Action.Id.Brush, Define.Item.ID_BRUSH )
        };
    }

    public override Define.Scene.Farm.StateEnum GetState(){
        return Define.Scene.Farm.StateEnum.Action;
    }

    /// <summary>
    /// Requires an animal and the brush as the item in hand. The brushed state is not checked, so
    /// the command stays valid after the first brushing, and Execute then takes its else branch.
    /// </summary>
    public override bool IsValid(){
        return ( this.mAnimal != null &&
            SingletonMonoBehaviour<UserManager>.Instance.User.Inventory.GetItemIdInHand() == Define.Item.ID_BRUSH );
    }
    #endregion

    #region Private
    #endregion
}
