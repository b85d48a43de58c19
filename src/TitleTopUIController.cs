/*
 * Builds the title screen: a title part is created under this transform, attached and registered
 * as the action target, and it is initialized only when the factory returned a part of that type.
 */
using UnityEngine;

//========================================
// タイトル画面のUIController
//========================================

public class TitleTopUIController : UIController {

	/// <summary>
	/// タイトル画面の制御クラス
	/// </summary>
	TitleTopUIPartController mTitleTop = null;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="arg">Argument.</param>
	public override void Initialize( UIArgument arg ) {
		mTitleTop = SingletonMonoBehaviour<UIFactory>.Instance.Create( Define.UI.PartTypeEnum.TitleTop, transform ) as TitleTopUIPartController;
		AttachUIParts( mTitleTop );
		RegisterActionTargetUIPart( mTitleTop );

		if ( mTitleTop != null ){
			mTitleTop.Initialize();
		}
	}
}
