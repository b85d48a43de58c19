/*
 * Shows the list of cooking tools to choose from, along with a submit and cancel button hint. The
 * caller passes the tools and a selection callback in Argument, and Initialize hands both to the
 * list part. The hints are built even when the argument or the part is missing.
 */
using UnityEngine;
using System;
using Define;

/// <summary>
/// 料理のツール選択画面用UIコントローラ
/// </summary>
public class KitchenToolListUIController : UIController
{
    /// <summary>
    /// KitchenToolListUIControllerが使用する引数UIArgument
    /// </summary> 
    public class Argument : UIArgument
    {
        public CookingToolModel[] CookingTools { get; private set; }                // 料理器具リスト
        /// <summary>
        /// Passed unchanged to the list part.
        /// </summary>
        public Action<CookingToolModel> SubmitCallback { get; private set; }   // リストの項目を選択したときのコールバック

        public Argument(CookingToolModel[] cooking_tools, Action<CookingToolModel> submit)
        {
            CookingTools = cooking_tools;
            SubmitCallback = submit;
        }
    }

    private KitchenToolListUIPartController mKitchenToolListUIPartController;
    private ButtonInformationController mButtonInformationController;   // 下部に表示しているボタン操作説明のコントローラ 


    /// <summary>
    /// Its length sets how many hint slots ButtonInformationController creates, and its entries are
    /// matched by position with button_info_texts.
    /// </summary>
    private static readonly int[] BUTTUN_INFO_BUTTONS = new int[]{ SUBMIT_BUTTON, CANCEL_BUTTON};  

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="arg"/>
    public override void Initialize(UIArgument arg)
    {
        mKitchenToolListUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.KitchenToolList, transform) as KitchenToolListUIPartController;
        AttachUIParts(mKitchenToolListUIPartController);
        RegisterActionTargetUIPart(mKitchenToolListUIPartController);

        Argument kitchen_arg = arg as Argument;
        // With a missing argument or part, the list stays uninitialized, but the button hints are
        // still built.
        if (kitchen_arg != null && mKitchenToolListUIPartController != null)
        {
            mKitchenToolListUIPartController.Initialize(kitchen_arg.CookingTools, kitchen_arg.SubmitCallback);
        }
        // ボタン情報作成
        string[] button_info_texts = new string[]{
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Text.Common.ID_0000_0002),	// "決定"
            SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Text.Common.ID_0000_0003),	// "キャンセル"
        };
        // When the part is missing, null is passed as the parent root.
        mButtonInformationController = new ButtonInformationController(mKitchenToolListUIPartController == null ? null : mKitchenToolListUIPartController.ButtonInfoRoot,
            BUTTUN_INFO_BUTTONS.Length);
        mButtonInformationController.SetButtonInformations(button_info_texts, BUTTUN_INFO_BUTTONS);
    }


}
