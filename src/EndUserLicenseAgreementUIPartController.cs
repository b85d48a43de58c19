/*
 * Shows either the license agreement or the privacy policy as a vertical list of page images, with
 * one tab per supported language. Initialize builds the language tabs, selects the one matching
 * the user's language option, loads that language's images and adds button hints. Tab changes,
 * whether from clicks or from Increment/DecrementTabIndex, go through AfterMoveTab, which reloads
 * the images for the new tab and rebuilds the table. MoveUp/MoveDownAction step a visible-row
 * index and scroll the table when that row leaves the view. Keyboard and pad input is ignored
 * while either the tabs or the table are moving.
 */
using System.Collections.Generic;
using UnityEngine;
using Define;

public class EndUserLicenseAgreementUIPartController : UIPartController
{
	/// <summary>
	/// Member order must match the langValues array in Initialize, since each member is cast to an
	/// index into it.
	/// </summary>
	private enum Languages
	{
		AmericanEnglish,	//アメリカ英語
		BritishEnglish,	//イギリス英語
		Japanese,	//日本語
		French,	//フランス語
		German,	//ドイツ語
		LatinAmericanSpanish,	//ラテンアメリカスペイン語
		Spanish,	//スペイン語
		Italian,	//イタリア語
		Dutch,	//オランダ語
		CanadianFrench,	//カナダフランス語
		Portuguese,	//ポルトガル語
		Russian,	//ロシア語
		SimplifiedChinese,	//簡易中国語
		TraditionalChinese,	//繁体字中国語
		Korean,	//韓国語
	}
	
	/// <summary>
	/// Code is compared with the user's language option, TabNameId labels the tab, TabValue picks
	/// the image number range, and TabFontPath names the tab's font asset.
	/// </summary>
	private struct LangData
	{
		public string	Code;
		public int		TabNameId;
		public int		TabValue;
		public string	TabFontPath;
		
		public LangData(string code, int name_id, int value, string path)
		{
			Code           = code;
			TabNameId      = name_id;
			TabValue       = value;
			TabFontPath    = path;
		}
	}
	
	private const int		MAX_TEXTURE_NUM = 50;
	
	[SerializeField] ScrollableTabsController mScrollableTabsController = null;
	[SerializeField] UITableViewController mUITableViewController = null;
	[SerializeField] private Transform mButtonTransform = null;
	
	[SerializeField] private Define.Sound.SEEnum mChangeTabSE;
	[SerializeField] private Define.Sound.SEEnum mSubmitStartSE;
	private List<Texture>				mInfoTextureList = new List<Texture>();
	private List<LangData>				mSupportLangList = new List<LangData>();
	
	/// <summary>
	/// TabValue of each tab, by tab index; filled in Initialize after the tabs are built.
	/// </summary>
	private int[]						mTabValues = null;
	
	//キーボード、ゲームパッド操作でのリストのページめくり問題対応のための見えているリストのインデックス
	private int							mShowListIndex = 0;
	
	/// <summary>
	/// Chooses the privacy policy image paths over the EULA paths in CreateInfoTexture.
	/// </summary>
	private bool						mIsPP = false;//規約かプライバシーポリシーか
	
	private System.Action				mCancelCallback = null;
	
	public int TabIndex { get { return mScrollableTabsController.CurrentIndex; } }
	/// <summary>
	/// Falls back to the raw tab index until mTabValues is assigned.
	/// </summary>
	public int TabValue { get { return (mTabValues != null) ? mTabValues[mScrollableTabsController.CurrentIndex] : TabIndex; }}
	
	public void Initialize(bool is_pp, System.Action cancel_callback)
	{
		mIsPP = is_pp;
		mCancelCallback = cancel_callback;
		
		LangData[] langValues = new LangData[] {
			new LangData( "en-US" , Define.Text.UI.ID_1724_0004, 11, null ),
			new LangData( "en-GB" , 0, 0, null ),
			new LangData( "ja"    , Define.Text.UI.ID_1724_0008, 15, null ),
			new LangData( "fr"    , Define.Text.UI.ID_1724_0006, 13, null ),
			new LangData( "de"    , Define.Text.UI.ID_1724_0003, 10, null ),
			new LangData( "es-419", Define.Text.UI.ID_1724_0016, 12, null ),
			new LangData( "es"    , Define.Text.UI.ID_1724_0005, 12, null ),
			new LangData( "it"    , Define.Text.UI.ID_1724_0007, 14, null ),
			new LangData( "nl"    , 0, 0, null ),
			new LangData( "fr-CA" , 0, 0, null ),
			new LangData( "pt"    , 0, 0, null ),
			new LangData( "ru"    , 0, 0, null ),
			new LangData( "zh-Hans" , Define.Text.UI.ID_1724_0010, 17, "Fonts/FOTC-aryuanb5extrabold" ),
			new LangData( "zh-Hant" , Define.Text.UI.ID_1724_0011, 18, "Fonts/FOTC-ARCuheiGBBold" ),
			new LangData( "ko"    , Define.Text.UI.ID_1724_0009, 16, "Fonts/FOTK-YDGothic120" ),
		};
		
		// The order of these Add calls is the tab order on screen; languages not added here get no
		// tab.
		mSupportLangList.Clear();
		mSupportLangList.Add(langValues[(int)Languages.SimplifiedChinese]);
		mSupportLangList.Add(langValues[(int)Languages.TraditionalChinese]);
		mSupportLangList.Add(langValues[(int)Languages.Korean]);
		mSupportLangList.Add(langValues[(int)Languages.AmericanEnglish]);
		mSupportLangList.Add(langValues[(int)Languages.LatinAmericanSpanish]);
		mSupportLangList.Add(langValues[(int)Languages.French]);
		mSupportLangList.Add(langValues[(int)Languages.German]);
		mSupportLangList.Add(langValues[(int)Languages.Italian]);
		mSupportLangList.Add(langValues[(int)Languages.Spanish]);
		
		List<string> tabNames = new List<string>();
		List<int> tabValues = new List<int>();
		List<Font> tabFonts = new List<Font>();
		foreach (LangData data in mSupportLangList)
		{
			tabNames.Add(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(data.TabNameId));
			tabValues.Add(data.TabValue);
			tabFonts.Add(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<Font>(data.TabFontPath, "otf", Define.System.Language.JAPAN));
		}
		
		mScrollableTabsController.Initialize(tabNames.ToArray(), null, null, tabFonts.ToArray());
		
		string curLangCode = SingletonMonoBehaviour<UserManager>.Instance.Option.GetLanguage();
		// An exact code match selects that tab; otherwise the first tab (simplified Chinese) is
		// shown.
		int curIndex = 0;
		for (int i = 0; i < mSupportLangList.Count; ++i)
		{
			if (mSupportLangList[i].Code.Equals(curLangCode))
			{
				curIndex = i;
				break;
			}
		}
		
		mScrollableTabsController.MoveFast(curIndex);
		
		// Must be assigned before CreateInfoTexture, which reads TabValue.
		mTabValues = tabValues.ToArray();
		
		CreateInfoTexture();
		
		mUITableViewController.Initialize();
		mUITableViewController.Setup(CreateItemCallback, UpdateItemCallback);
		
		// One table row per image that was found.
		mUITableViewController.SetData(mInfoTextureList.Count, 0);
		
		//下部ボタン
		ButtonInfoUIPartController buttonInfo;
		
		//日本語以外なら切り替えボタンをだす
		if (mSupportLangList.Count > 1)
		{
			// The two tab-switch hints are added only when there is more than one tab; the cancel
			// hint below is always added.
			buttonInfo = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonInfo, mButtonTransform) as ButtonInfoUIPartController;
			buttonInfo.Initialize();
			buttonInfo.SetInfo(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0047), ButtonInfoUIPartController.InfoType.BtnB);

			buttonInfo = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonInfo, mButtonTransform) as ButtonInfoUIPartController;
			buttonInfo.Initialize();
			buttonInfo.SetInfo(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0048), ButtonInfoUIPartController.InfoType.BtnC);
		}

		buttonInfo = SingletonMonoBehaviour<UIFactory>.Instance.Create(Define.UI.PartTypeEnum.ButtonInfo, mButtonTransform) as ButtonInfoUIPartController;
		buttonInfo.Initialize();
		buttonInfo.SetInfo(SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(Define.Text.Common.ID_0000_0004), ButtonInfoUIPartController.InfoType.BtnCancel);
		
		//SE対策
		mScrollableTabsController.OnClickTabCallback = AfterMoveTab;
	}

	public void IncrementTabIndex()
	{
		// Ignored with a single tab or while the table or tabs are still moving, so a tab move
		// never starts during an animation.
		if (mSupportLangList.Count == 1)
		{
			return;
		}

		if(mUITableViewController.IsMoving())//押し中はボタンは使わせない
		{
			return;
		}

		if (mScrollableTabsController.IsMoving())
		{
			return;
		}
		
		// AfterMoveTab runs straight after, so the list shows the new tab's images.
		mScrollableTabsController.Move( 1 , false);
		AfterMoveTab();
	}

	public void DecrementTabIndex()
	{
		if (mSupportLangList.Count == 1)
		{
			return;
		}

		if(mUITableViewController.IsMoving())//押し中はボタンは使わせない
		{
			return;
		}

		if (mScrollableTabsController.IsMoving())
		{
			return;
		}
		
		mScrollableTabsController.Move( -1 , false);
		AfterMoveTab();
	}

	public bool IsMoving()
	{
		return mScrollableTabsController.IsMoving() || mUITableViewController.IsMoving();
	}
	
	public override void MoveUpAction()
	{
		mIsCursorUpSeOff = true; //TableView側で操作音は出すので

		if (mScrollableTabsController.IsMoving())
		{
			return;
		}

		if(mUITableViewController.IsMoving())//押し中はボタンは使わせない
		{
			return;
		}
		
		// The inherited flag mutes the cursor sound when the row index didn't change, for example
		// pressing up on row 0; the early returns above leave it muted.
		mIsCursorUpSeOff = !MoveCursor(-1);
	}

	public override void MoveDownAction()
	{
		mIsCursorDownSeOff = true; //TableView側で操作音は出すので

		if (mScrollableTabsController.IsMoving())
		{
			return;
		}

		if(mUITableViewController.IsMoving())//押し中はボタンは使わせない
		{
			return;
		}
		
		mIsCursorDownSeOff = !MoveCursor(1);
	}
	
	/// <summary>
	/// Clamps the row index to 0..Count-1, snapping the table when it clamps, then scrolls when the
	/// row falls outside the view as measured by GetNearIndex. ScrollBack and ScrollFront may
	/// rewrite mShowListIndex through ref. Returns true only if the index ends up different; for
	/// example, pressing down on the last of 5 rows keeps it at 4 and returns false.
	/// </summary>
	private bool MoveCursor(int vertical_increment)
	{
		int beforeListIndex = mShowListIndex;
		
		//テーブルビューへ移動処理
		if (vertical_increment != 0)
		{
			int nextListIndex = mShowListIndex + vertical_increment;
			
			if (nextListIndex < 0)
			{
				nextListIndex = 0;
				mUITableViewController.SetScrollIndex(nextListIndex, true);
			}
			else if (nextListIndex >= mInfoTextureList.Count)
			{
				nextListIndex = mInfoTextureList.Count - 1;
				mUITableViewController.SetScrollIndex(nextListIndex, true);
			}
			
			mShowListIndex = nextListIndex;
			int nearIndex = mUITableViewController.GetNearIndex();

			//範囲外ならスクロール移動
			if (vertical_increment < 0 && mShowListIndex - nearIndex < 0)
			{
				mUITableViewController.ScrollBack(ref mShowListIndex, true, true, null);
			}
			else if (vertical_increment > 0 && mShowListIndex >= nearIndex)
			{
				mUITableViewController.ScrollFront(ref mShowListIndex, true, true, null);
			}
		}
		
		return (beforeListIndex != mShowListIndex);
	}

	private void CreateItemCallback(int index, GameObject obj)
	{
	}

	private void UpdateItemCallback(int index, GameObject obj)
	{
		// Each row object is expected to carry a GalleryPanelUIPartController; index selects the
		// image in mInfoTextureList.
		GalleryPanelUIPartController panel = obj.GetComponent<GalleryPanelUIPartController>();
		panel.SetImage(mInfoTextureList[index]);
	}
	
	private void CreateInfoTexture()
	{
		mInfoTextureList.Clear();
		
		// Image numbers run from TabValue*100+1; for TabValue 15 the loop tries 1501 to 1550 and
		// keeps only the images that load, so the list has no gaps.
		int basedHeadNum = TabValue * 100 + 1;
		for (int i = 0; i < MAX_TEXTURE_NUM; i++)
		{
			int num = basedHeadNum + i;
			string path = (mIsPP) ? Define.Sprite.GetPPImageResourcePath(num) : Define.Sprite.GetEULAImageResourcePath(num);
			Texture t = SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<Texture>(path, Define.System.Extension.TEXTURE, Define.System.Language.JAPAN);
			if (t != null)
			{
				mInfoTextureList.Add(t);
			}
		}
	}

	public override void CancelAction()
	{
		// Closing is left to the owner through the callback given to Initialize.
		if (mCancelCallback != null)
		{
			mCancelCallback();
		}
	}
	
	/// <summary>
	/// Shared by button-driven moves and by tab clicks through OnClickTabCallback. It rewinds the
	/// row index, reloads images for the new TabValue, rebuilds the table from row 0 and plays the
	/// tab-change sound.
	/// </summary>
	private void AfterMoveTab()
	{
		mShowListIndex = 0;
		CreateInfoTexture();
		mUITableViewController.Initialize();
		mUITableViewController.SetData(mInfoTextureList.Count, 0);

		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE((int)mChangeTabSE);
	}
}
