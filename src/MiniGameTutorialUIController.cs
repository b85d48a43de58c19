/*
 * Opens the mini game tutorial screen for a carnival type. It creates two button info parts and
 * the tutorial part, hands the button parts over, initializes the tutorial part with the type and
 * makes it the action target. For the bug race game it also creates a bug race button part and
 * gives it to the tutorial part. Input handling is left to the base class.
 */
using UnityEngine;

public class MiniGameTutorialUIController : UIController {

    #region パブリック
    #region クラス

    /// <summary>
    /// ミニゲームチュートリアルUIコントローラー引数
    /// </summary>
    public class Argument : UIArgument {

        #region プロパティ

        /// <summary>
        /// カーニバルタイプ
        /// </summary>
        public Define.Carnival.TypeEnum CarnivalType {
            get;
            private set;
        }

        #endregion

        #region メソッド

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="carnival_type">カーニバルタイプ</param>
        public Argument(Define.Carnival.TypeEnum carnival_type) {
            this.CarnivalType = carnival_type;
        }

        #endregion

    }

    #endregion

    #endregion

    #region プライベート

    /// <summary>
    /// ミニゲームチュートリアルビュー
    /// </summary>
    private MiniGameTutorialUIPartController mMiniGameTutorialUIPartController = null;

    #endregion

    #region パブリック
    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="arg">引数</param> 
    public override void Initialize(UIArgument arg) {
        // 引数取得
        Argument args = arg as Argument;
        // Initialize expects arg to be an Argument and reads its CarnivalType directly. The two
        // button info parts are created first and passed in before the tutorial part's Initialize
        // is called.
        ButtonInfoUIPartController[] buttonInfoUIControllers = new ButtonInfoUIPartController[]{
            SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonInfo, transform) as ButtonInfoUIPartController,
            SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonInfo, transform) as ButtonInfoUIPartController
        };
        // ミニゲームチュートリアルビューの生成
        mMiniGameTutorialUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.MiniGameTutorial, transform) as MiniGameTutorialUIPartController;
        mMiniGameTutorialUIPartController.SetButtonInfoUIControllers(buttonInfoUIControllers);
        mMiniGameTutorialUIPartController.Initialize(args.CarnivalType);
        RegisterActionTargetUIPart(mMiniGameTutorialUIPartController);

        // Only BugRaceGame adds an extra part; every other type uses the tutorial part alone.
        switch (args.CarnivalType) {
            case Define.Carnival.TypeEnum.BugRaceGame:

                // 虫レースボタンの生成
                BugRaceButtonUIPartController bugRaceButtonUIPartController = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.BugRaceButton, transform) as BugRaceButtonUIPartController;
                mMiniGameTutorialUIPartController.SetBugRaceButtonUIControler(bugRaceButtonUIPartController);
            break;
        }
        
    }

    /// <summary>
    /// 入力ボタンが押された際のコールバック
    /// </summary>
    /// <param name="buttons">押されたボタン情報</param>
    public override void InputButtonDownCallback(InputButtonModel buttons) {
        // Adds nothing to the base class; every button is handled there.
        base.InputButtonDownCallback(buttons);
    }

    #endregion
}
