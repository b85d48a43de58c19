/*
 * Kitchen ingredient-selection panel that lays its buttons out as a grid, mButtons[column][row],
 * and passes the player's choice on through callbacks given to Initialize. In recipe mode there is
 * a single column of material buttons, cut to the recipe's count, followed by the next button. In
 * free mode, column 0 also holds the cooking tool button before the next button, and column 1
 * holds one remove button per material plus one for the tool, each reachable only while
 * mCanSelectRemoveButtons marks it. SetMaterialItem and SetCookingTool fill slots and set those
 * flags, and the cursor moves and click or hover handlers read them.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 厨房の材料選択UI
/// </summary>
public class MaterialListUIPartController : UIPartController
{
	private static readonly int ENTER_MAKE_FROM_RECIPE_ANIMATION_HASH = Animator.StringToHash( "UI_MaterialList_01_01" );
	private static readonly int ENTER_FREE_MAKE_ANIMATION_HASH = Animator.StringToHash( "UI_MaterialList_01_02" );

	[SerializeField] private Animator mAnimator = null;
	[SerializeField] private Text mTitleText = null;
	[SerializeField] private Image mItemIcon = null;
	[SerializeField] private Text mMaterialTitleText = null;
	[SerializeField] private Text mCookingToolTitleText = null;
	[SerializeField] private MaterialListButtonController[] mMaterialButtons = null;
	[SerializeField] private ButtonController[] mRemoveMaterialButtons = null;
	[SerializeField] private MaterialListButtonController mCookingToolButton = null;
	[SerializeField] private ButtonController mRemoveCookingToolButton = null;
	[SerializeField] private MaterialListButtonController mNextButton = null;
	[SerializeField] private Transform mButtonInfoRoot = null;

	private CursorUIPartController mCursor = null;
	/// <summary>
	/// Indexed [column][row]; column 1 exists only in free mode.
	/// </summary>
	private ButtonController[][] mButtons = null;
	private Action<int> mSelectMaterialItemButtonCallback = null;
	private Action mSelectCookingToolButtonCallback = null;
	private Action<int> mSelectRemoveMaterialItemButtonCallback = null;
	private Action mSelectRemoveCookingToolButtonCallback = null;
	private Action mSelectNextButtonCallback = null;

	/// <summary>
	/// One flag per row of column 1, the last being the cooking tool's remove button; it stays null
	/// in recipe mode, and every reader checks for that.
	/// </summary>
	private bool[] mCanSelectRemoveButtons = null;

	/// <summary>
	/// Row within the current column; a row keeps its meaning across columns, so remove button i
	/// sits beside material row i.
	/// </summary>
	private int mCursorVerticalIndex = 0;
	private int mCursorHorizonIndex = 0;


	/// <summary>
	/// ボタン情報を表示するためのTransform
	/// </summary>
	public Transform ButtonInfoRoot
	{
		get { return mButtonInfoRoot; }
	}


	/// <summary>
	/// 表示可能な素材数
	/// </summary>
	public int MaxMaterialItemCount
	{
		get { return mMaterialButtons.Length; }
	}


	/// <summary>
	/// 素材の選択の初期化
	/// </summary>
	/// <param name="title"></param>
	/// <param name="atlas_id"></param>
	/// <param name="icon_id"></param>
	/// <param name="is_make_from_recipe"></param>
	/// <param name="material_items"></param>
	/// <param name="select_material_item"></param>
	/// <param name="select_cooking_tool"></param>
	/// <param name="remove_material_item"></param>
	/// <param name="remove_cooking_tool"></param>
	/// <param name="select_next_button"></param>
	public void Initialize( string title, int atlas_id, int icon_id, bool is_make_from_recipe, ItemModel[] material_items, Action<int> select_material_item, Action select_cooking_tool, Action<int> remove_material_item, Action remove_cooking_tool, Action select_next_button )
	{
		// 開く時のアニメーションを設定する
		int openAnimationHash = is_make_from_recipe
			? ENTER_MAKE_FROM_RECIPE_ANIMATION_HASH
			: ENTER_FREE_MAKE_ANIMATION_HASH;
		SetOpenAnimationHash( openAnimationHash );

		mCursor = SingletonMonoBehaviour<UIFactory>.Instance.Create( Define.UI.PartTypeEnum.Cursor, transform ) as CursorUIPartController;
		SystemUtility.Deactivate( mCursor );
		mTitleText.text = title;
		// An ID of -1 hides the icon; otherwise the icon appears only after the sprite has loaded.
		if ( atlas_id == -1 || icon_id == -1 )
		{
			SystemUtility.Deactivate( mItemIcon );
		}
		else
		{
			SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite( atlas_id, icon_id, ( sprite_ ) =>
				{
					mItemIcon.sprite = sprite_;
					SystemUtility.Activate( mItemIcon );
				} );
		}
		// Null items mean every material button is kept.
		SetupButtons( is_make_from_recipe, (material_items == null) ? mMaterialButtons.Length : material_items.Length );
		SetupTexts();
		// Runs after SetupButtons so that, in free mode, the tool's remove flag already exists to
		// be cleared.
		SetCookingTool( null );
		mSelectMaterialItemButtonCallback = select_material_item;
		mSelectCookingToolButtonCallback = select_cooking_tool;
		mSelectRemoveMaterialItemButtonCallback = remove_material_item;
		mSelectRemoveCookingToolButtonCallback = remove_cooking_tool;
		mSelectNextButtonCallback = select_next_button;
		// These flags are set true while MoveCursorVertical and MoveCursorHorizontal play
		// mCursorCommonSE themselves.
		IsCursorDownSeOff = true;
		IsCursorUpSeOff = true;
		IsCursorRightSeOff = true;
		IsCursorLeftSeOff = true;

		if ( mButtons != null && mButtons.Length > 0 )
		{
			mButtons[0][0].SetCursor( mCursor.transform );
			SystemUtility.Activate( mCursor );
		}
	}


	/// <summary>
	/// 上を押時
	/// </summary>
	public override void MoveUpAction()
	{
		MoveCursorVertical( -1 );
	}


	/// <summary>
	/// 下を押した時
	/// </summary>
	public override void MoveDownAction()
	{
		MoveCursorVertical( 1 );
	}


	/// <summary>
	/// 左を押した時
	/// </summary>
	public override void MoveLeftAction()
	{
		// Recipe mode has a single column, so left and right do nothing.
		if ( mButtons.Length == 1 )
		{
			return;
		}
		MoveCursorHorizontal( -1 );
	}


	/// <summary>
	/// 右を押した時
	/// </summary>
	public override void MoveRightAction()
	{
		if ( mButtons.Length == 1 )
		{
			return;
		}
		MoveCursorHorizontal( 1 );
	}


	/// <summary>
	/// 決定ボタンを押した時
	/// </summary>
	public override void SubmitAction()
	{
		// The pressed button is identified by reference, checking the tool, tool-remove, next and
		// material-remove buttons in turn; anything else is a material button.
		if ( mButtons[mCursorHorizonIndex][mCursorVerticalIndex] == mCookingToolButton )
		{
			if ( mSelectCookingToolButtonCallback != null )
			{
				mSelectCookingToolButtonCallback();
			}
			return;
		}

		if ( mButtons[mCursorHorizonIndex][mCursorVerticalIndex] == mRemoveCookingToolButton )
		{
			// Moves the cursor back to the matching row of column 0 before the callback runs,
			// because the remove button it was on may no longer be selectable.
			mCursorHorizonIndex = 0;
			MoveCursorHorizontal( 0 );
			if ( mSelectRemoveCookingToolButtonCallback != null )
			{
				mSelectRemoveCookingToolButtonCallback();
			}
			return;
		}

		if ( mButtons[mCursorHorizonIndex][mCursorVerticalIndex] == mNextButton )
		{
			if ( mSelectNextButtonCallback != null )
			{
				mSelectNextButtonCallback();
			}
			return;
		}

		if ( System.Array.IndexOf( mRemoveMaterialButtons, mButtons[mCursorHorizonIndex][mCursorVerticalIndex] ) != -1 )
		{
			mCursorHorizonIndex = 0;
			MoveCursorHorizontal( 0 );
			if ( mSelectRemoveMaterialItemButtonCallback != null )
			{
				// The row index equals the material slot index, because column 1 lists the remove
				// buttons in material order.
				mSelectRemoveMaterialItemButtonCallback( mCursorVerticalIndex );
			}
			return;
		}

		// Material rows come first in column 0, so the row index is the material slot passed to
		// the callback.
		if ( mSelectMaterialItemButtonCallback != null)
		{
			mSelectMaterialItemButtonCallback( mCursorVerticalIndex );
		}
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
	/// 素材のアイテムを設定する
	/// </summary>
	/// <param name="index">配置するボタンの番号</param>
	/// <param name="item">アイテム</param>
	public void SetMaterialItem( int index, ItemModel item )
	{
		// A null item empties the slot, greys out its remove button and makes it unreachable.
		if ( item == null )
		{
			mMaterialButtons[index].SetEmpty();
			mRemoveMaterialButtons[index].SetBaseColor( Define.UI.Shop.LIGHT_GRAY_SPRITE_COLOR );
			if ( mCanSelectRemoveButtons != null )
			{
				mCanSelectRemoveButtons[index] = false;
			}
			return;
		}

		mMaterialButtons[index].SetItem( item.Master.AtlasId, item.Master.Id, item.Name, item.Master.HasQuality ? item.Quality : -1 );
		mRemoveMaterialButtons[index].SetBaseColor( Define.UI.Shop.DEFAULT_SPRITE_COLOR );
		if ( mCanSelectRemoveButtons != null )
		{
			mCanSelectRemoveButtons[index] = true;
		}
	}


	/// <summary>
	/// 調理器具を設定する
	/// </summary>
	/// <param name="cooking_tool"></param>
	public void SetCookingTool( CookingToolModel cooking_tool )
	{
		if ( cooking_tool == null )
		{
			mCookingToolButton.SetDisable();
			mCookingToolButton.SetText( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Common.ID_0000_0039 ) );
			mRemoveCookingToolButton.SetBaseColor( Define.UI.Shop.LIGHT_GRAY_SPRITE_COLOR );
			if ( mCanSelectRemoveButtons != null )
			{
				// The flag after the last material slot belongs to the cooking tool's remove
				// button.
				mCanSelectRemoveButtons[mMaterialButtons.Length] = false;
			}
			return;
		}

		mCookingToolButton.SetItem( Define.Sprite.COOKING_TOOL_ATLAS_ID, cooking_tool.Master.Id, cooking_tool.Name, cooking_tool.ProficiencyRate );
		mRemoveCookingToolButton.SetBaseColor( Define.UI.Shop.DEFAULT_SPRITE_COLOR );
		if ( mCanSelectRemoveButtons != null )
		{
			mCanSelectRemoveButtons[mMaterialButtons.Length] = true;
		}
	}


	/// <summary>
	/// カーソルを上下に移動する
	/// </summary>
	/// <param name="v"></param>
	private void MoveCursorVertical( int v )
	{
		if ( v != 0 )
		{
			int newIndex = mCursorVerticalIndex + v;
			// Column 0 simply stops at either end.
			if ( mCursorHorizonIndex == 0 )
			{
				if ( newIndex < 0 || newIndex >= mButtons[mCursorHorizonIndex].Length )
				{
					return;
				}
			}
			if ( mCursorHorizonIndex == 1 && mCanSelectRemoveButtons != null )
			{
				// In column 1, rows whose remove button cannot be selected are skipped in the
				// direction of travel. Example: with 3 materials, column 1 has rows 0 to 3; moving
				// down from row 1 while rows 2 and 3 are both unset runs to 4, past the end.
				for ( ; newIndex >= 0 && newIndex < mButtons[mCursorHorizonIndex].Length ; newIndex += v )
				{
					if ( mCanSelectRemoveButtons[newIndex] )
					{
						break;
					}
				}
				// Running off the top leaves the cursor where it was.
				if ( newIndex < 0 )
				{
					return;
				}
				if ( newIndex >= mCanSelectRemoveButtons.Length )
				{
					// Running off the bottom drops to the last button of column 0, the next
					// button.
					mCursorHorizonIndex = 0;
					newIndex = mButtons[mCursorHorizonIndex].Length - 1;
				}
			}
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE( ( int )mCursorCommonSE );
			mCursorVerticalIndex = newIndex;
		}
		mButtons[mCursorHorizonIndex][mCursorVerticalIndex].SetCursor( mCursor.transform );
	}


	/// <summary>
	/// カーソルを左右に移動する
	/// </summary>
	/// <param name="h"></param>
	private void MoveCursorHorizontal( int h )
	{
		if ( h != 0 )
		{
			int newIndex = mCursorHorizonIndex + h;
			// Sideways moves are allowed only from a row whose remove flag is set, so rows without
			// a remove button, such as the next button's row, cannot cross over.
			if ( newIndex < 0 || newIndex >= mButtons.Length || mCursorVerticalIndex >= mCanSelectRemoveButtons.Length || mCanSelectRemoveButtons[mCursorVerticalIndex] == false )
			{
				return;
			}
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE( ( int )mCursorCommonSE );
			mCursorHorizonIndex = newIndex;
		}
		mButtons[mCursorHorizonIndex][mCursorVerticalIndex].SetCursor( mCursor.transform );
	}


	/// <summary>
	/// カーソル表示を更新
	/// </summary>
	private void UpdateCursor()
	{
		MoveCursorHorizontal( 0 );
	}


	/// <summary>
	/// ボタンをセットアップ
	/// </summary>
	/// <param name="is_make_from_recipe"></param>
	/// <param name="material_num"></param>
	private void SetupButtons( bool is_make_from_recipe, int material_num )
	{
		System.Collections.Generic.List<ButtonController> temporaryList = new System.Collections.Generic.List<ButtonController>( mMaterialButtons.Length + 2 );
		for ( int materialIndex = 0 ; materialIndex < mMaterialButtons.Length ; materialIndex++ )
		{
			mMaterialButtons[materialIndex].Initialize();
			// In recipe mode, slots beyond the recipe's material count are hidden and left out of
			// the cursor order; in free mode every slot is kept.
			if ( is_make_from_recipe && materialIndex >= material_num )
			{
				SystemUtility.Deactivate( mMaterialButtons[materialIndex] );
				continue;
			}
			temporaryList.Add( mMaterialButtons[materialIndex] );
		}
		mCookingToolButton.Initialize();
		if ( is_make_from_recipe == false )
		{
			temporaryList.Add( mCookingToolButton );
		}
		mNextButton.Initialize();
		temporaryList.Add( mNextButton );
		if ( is_make_from_recipe )
		{
			// Recipe mode has a single column, and the cooking tool button is left out of it.
			mButtons = new ButtonController[][]
			{
				temporaryList.ToArray(),
			};
		}
		else
		{
			mButtons = new ButtonController[][]
			{
				temporaryList.ToArray(),
				null,
			};
			for ( int i = 0 ; i < mRemoveMaterialButtons.Length ; i++ )
			{
				mRemoveMaterialButtons[i].SetBaseColor( Define.UI.Shop.LIGHT_GRAY_SPRITE_COLOR );
			}
			mRemoveCookingToolButton.SetBaseColor( Define.UI.Shop.LIGHT_GRAY_SPRITE_COLOR );
			temporaryList.Clear();
			temporaryList.AddRange( mRemoveMaterialButtons );
			temporaryList.Add( mRemoveCookingToolButton );
			// All remove buttons start unselectable and greyed out until SetMaterialItem or
			// SetCookingTool fills their slot.
			mCanSelectRemoveButtons = new bool[temporaryList.Count];
			for ( int i = 0 ; i < mCanSelectRemoveButtons.Length ; i++ )
			{
				mCanSelectRemoveButtons[i] = false;
			}
			mButtons[1] = temporaryList.ToArray();
		}

		for ( int indexHorizon = 0 ; indexHorizon < mButtons.Length ; indexHorizon++ )
		{
			for ( int indexVertical = 0 ; indexVertical < mButtons[indexHorizon].Length ; indexVertical++ )
			{
				// Copied so each closure keeps the position of its own button.
				int index_h = indexHorizon;
				int index_v = indexVertical;
				mButtons[indexHorizon][indexVertical].OnClickAction = ( controller ) =>
				{
					// Clicking a disabled remove button does nothing.
					if ( index_h == 1 && mCanSelectRemoveButtons != null && mCanSelectRemoveButtons[index_v] == false )
					{
						return;
					}
					SubmitAction();
				};
				mButtons[indexHorizon][indexVertical].OnEnterAction = ( controller ) =>
				{
					// Hovering over a remove button that cannot be selected leaves the cursor
					// where it is.
					if ( index_h == 1 && mCanSelectRemoveButtons != null && mCanSelectRemoveButtons[index_v] == false )
					{
						return;
					}
					// Plays the cursor sound only when hovering moves the cursor to a different
					// button.
					if ( mCursorHorizonIndex != index_h || mCursorVerticalIndex != index_v )
					{
						PlayCursorSound();
					}
					mCursorHorizonIndex = index_h;
					mCursorVerticalIndex = index_v;
					UpdateCursor();
				};
			}
		}
	}


	/// <summary>
	/// テキストの開始処理
	/// </summary>
	private void SetupTexts()
	{
		mMaterialTitleText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.UI.ID_1308_0002 );
		mCookingToolTitleText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.UI.ID_1308_0004 );
		for ( int i = 0 ; i < mMaterialButtons.Length ; i++ )
		{
			mMaterialButtons[i].SetCautionText( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.UI.ID_1308_0003 ) );
		}
		for ( int i = 0 ; i < mRemoveMaterialButtons.Length ; i++ )
		{
			mRemoveMaterialButtons[i].SetText( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.UI.ID_1308_0005 ) );
		}
		// The tool button gets an empty caution text, while each material button gets the shared
		// caution text above.
		mCookingToolButton.SetCautionText( string.Empty );
		mRemoveCookingToolButton.SetText( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.UI.ID_1308_0005 ) );
		mNextButton.SetText( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.UI.ID_1308_0006 ) );
	}
}
