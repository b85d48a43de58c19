/*
 * Shows a vertical list whose first entry is a fixed "nothing" button, followed by one button per
 * cooking tool, and reports the chosen tool through a callback. Initialize stores the tools and
 * callback, creates a cursor and builds mButtons through SetupButtonList, so it has to run before
 * any input handler. Keyboard moves go through MoveCursor and pointer hover goes through each
 * button's OnEnterAction; both update mCursorIndex and re-attach the cursor. SubmitAction turns
 * the cursor index back into a tool and passes null for the first entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 厨房のメニュー選択UI
/// </summary>
public class KitchenToolListUIPartController : UIPartController
{
	[SerializeField] private Text mTitleText = null;
	[SerializeField] private ButtonController mNothingButton = null;
	[SerializeField] private ButtonController[] mToolButtons = null;
	[SerializeField] private Transform mButtonInfoRoot = null;

	private CursorUIPartController mCursor = null;
	/// <summary>
	/// Selectable buttons in cursor order: index 0 is mNothingButton and index i is the button
	/// showing mCookingTools[i - 1].
	/// </summary>
	private ButtonController[] mButtons = null;
	private CookingToolModel[] mCookingTools = null;
	private Action<CookingToolModel> mSubmitCallback = null;

	private int mCursorIndex = 0;

	private static readonly int ENTER_ANIMATION_HASH = Animator.StringToHash("UI_KitchentoolList_01_01");


	/// <summary>
	/// ボタン情報を表示するためのTransform
	/// </summary>
	public Transform ButtonInfoRoot
	{
		get { return mButtonInfoRoot; }
	}


	/// <summary>
	/// カーソルが選択しているボタンのインデックス
	/// </summary>
	public int CursorIndex
	{
		get { return mCursorIndex; }
	}


	/// <summary>
	/// 調理器具選択の初期化
	/// </summary>
	/// <param name="cooking_tools"></param>
	/// <param name="submit_callback"></param>
	public void Initialize( CookingToolModel[] cooking_tools, Action<CookingToolModel> submit_callback )
	{
		// 開く時のアニメーションを設定する
		SetOpenAnimationHash( ENTER_ANIMATION_HASH );
		mCookingTools = cooking_tools;
		mSubmitCallback = submit_callback;
		mCursor = SingletonMonoBehaviour<UIFactory>.Instance.Create( Define.UI.PartTypeEnum.Cursor, transform ) as CursorUIPartController;
		// The cursor starts hidden and is shown only once it is attached to a button; mButtons
		// always contains at least the nothing button.
		SystemUtility.Deactivate( mCursor );
		SetupButtonList();
		mTitleText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.UI.ID_1308_0004 );
		mNothingButton.SetText( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0039 ) );
		if ( mButtons != null && mButtons.Length > 0 )
		{
			mButtons[0].SetCursor( mCursor.transform );
			SystemUtility.Activate( mCursor );
		}
	}


	/// <summary>
	/// 上を押時
	/// </summary>
	public override void MoveUpAction()
	{
		// MoveCursor returns true only when the step would leave the list, so this flag is true
		// when the cursor stayed at an edge.
		mIsCursorUpSeOff = MoveCursor( -1 );
	}


	/// <summary>
	/// 下を押した時
	/// </summary>
	public override void MoveDownAction()
	{
		IsCursorDownSeOff = MoveCursor( 1 );
	}


	/// <summary>
	/// 決定ボタンを押した時
	/// </summary>
	public override void SubmitAction()
	{
		if ( mSubmitCallback == null )
		{
			return;
		}
		// Index 0 is the nothing button, so the callback receives null to mean no tool.
		if ( mCursorIndex == 0 )
		{
			mSubmitCallback( null );
			return;
		}
		// Button index is one past the tool index because slot 0 is the nothing button; only
		// tools that got a button can be selected here.
		mSubmitCallback( mCookingTools[mCursorIndex - 1] );
	}


	/// <summary>
	/// キャンセルボタンを押した時
	/// </summary>
	public override void CancelAction()
	{
		SingletonMonoBehaviour<UIManager>.Instance.Pop( null );
		return;
	}


	/// <summary>
	/// カーソルを移動させる
	/// </summary>
	/// <param name="v"></param>
	/// <returns></returns>
	private bool MoveCursor( int v )
	{
		bool result = true;
		if ( v != 0 )
		{
			// Example: with 3 buttons and the cursor at 2, moving +1 gives 3, which is out of
			// range; the index stays at 2, the result is true, and the cursor is re-attached to
			// the same button.
			int newIndex = mCursorIndex + v;
			if ( newIndex >= 0 && newIndex < mButtons.Length )
			{
				mCursorIndex = newIndex;
				result = false;
			}
			else
			{
				result = true;
			}
		}
		mButtons[mCursorIndex].SetCursor( mCursor.transform );
		return result;
	}

	
	/// <summary>
	/// カーソル表示を更新
	/// </summary>
	private void UpdateCursor()
	{
		MoveCursor( 0 );
	}


	/// <summary>
	/// ボタンをセットアップ
	/// </summary>
	private void SetupButtonList()
	{
		int toolIndex = 0;
		int buttonIndex = 0;

		if ( mCookingTools == null )
		{
			mButtons = new ButtonController[]
			{
				mNothingButton,
			};
		}
		else
		{
			// One extra slot for the nothing button; tools beyond mToolButtons get no slot.
			mButtons = new ButtonController[Math.Min( mCookingTools.Length, mToolButtons.Length ) + 1];
			mButtons[buttonIndex++] = mNothingButton;
			for ( toolIndex = 0 ; toolIndex < mCookingTools.Length && toolIndex < mToolButtons.Length && buttonIndex < mButtons.Length ; toolIndex++, buttonIndex++ )
			{
				mToolButtons[toolIndex].SetIcon( Define.Sprite.COOKING_TOOL_ATLAS_ID, mCookingTools[toolIndex].Id );
				mToolButtons[toolIndex].SetText( mCookingTools[toolIndex].Name );
				mToolButtons[toolIndex].SetRate( mCookingTools[toolIndex].ProficiencyRate );
				SystemUtility.Activate( mToolButtons[toolIndex] );
				mButtons[buttonIndex] = mToolButtons[toolIndex];
			}
		}

		// Continues from where the fill loop stopped, or from 0 when there are no tools, and hides
		// every tool button that has no tool to show.
		for ( ; toolIndex < mToolButtons.Length ; toolIndex++ )
		{
			SystemUtility.Deactivate( mToolButtons[toolIndex] );
		}

		for ( int i = 0 ; i < mButtons.Length ; i++ )
		{
			// Copied so each closure keeps its own button index instead of the shared loop
			// variable.
			int index = i;
			mButtons[i].OnClickAction = ( controller ) =>
			{
				SubmitAction();
			};
			mButtons[i].OnEnterAction = ( controller ) =>
			{
				// Plays the cursor sound only when hovering actually changes the selection.
				if ( mCursorIndex != index )
				{
					PlayCursorSound();
				}
				mCursorIndex = index;
				UpdateCursor();
			};
		}
	}
}
