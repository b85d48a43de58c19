/*
 * Merges text entries from many binary tables into one dictionary keyed by text ID, so that any
 * text or voice ID can be found with a single lookup. Setup loads each table through the asset
 * bundle manager, clearing a table first if it was already set up. It then wraps every entry as a
 * TextMasterModel and hands it to AddText, which keeps the first entry for a given ID, so the
 * order of the blocks sets priority. Talk texts are loaded once per character taken from
 * CCharacterData, reusing one CTalkText table for each file. ShouldSetup tells callers whether a
 * reload is needed.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextMasterCollection : IMasterCollection
{
	// =================================================================================
	// フィールドプロパティ
	// =================================================================================
	private Dictionary<int, TextMasterModel> mTexts = new Dictionary<int, TextMasterModel>();					// テキスト情報辞書

	// =================================================================================
	// [ public ] : 関数
	// =================================================================================
	/// <summary>
	/// テキストを取得する
	/// </summary>
	public string GetText( int text_id )
	{
		// A null lookup result gives string.Empty, so unknown IDs show as blank text.
		TextMasterModel text = mTexts.GetValue( text_id );
		return ( text == null ) ? string.Empty : text.Text;
	}

	/// <summary>
	/// ボイスIDを取得する
	/// </summary>
	public int GetVoiceId( int text_id )
	{
		TextMasterModel text = mTexts.GetValue( text_id );
		// -1 is returned as the voice ID when the text ID is unknown.
		return ( text == null ) ? -1 : text.VoiceId;
	}

	/// <summary>
	/// 設定を行う
	/// </summary>
	public void Setup()
	{
		// Emptying the merged dictionary first lets a repeated Setup rebuild it from the freshly
		// loaded tables.
		mTexts.Clear();
		{// アイテム
			// A table that was already set up is cleared before it is loaded again, so each Setup
			// call starts it from a cleared state.
			if( CItemText.IsSetupEnd() ) { CItemText.Clear(); }
			// Every table is loaded as a bytes asset, with the language fixed to Japanese.
			CItemText.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Text/ItemText" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
			// Snapshot of the table's parsed entries; one TextMasterModel is built for each entry.
			CItemText.SItemText[]	textStructArray = CItemText.mItemTextStructDic.ValueToArray();
			for( int i = 0; i < textStructArray.Length; ++i )
			{
				// The model's Id becomes the dictionary key inside AddText.
				TextMasterModel	text = new TextMasterModel( textStructArray[ i ] );
				// Item texts load first, so they win any ID collision: if the item and UI tables
				// both hold ID 500, GetText(500) returns the item entry.
				AddText( text , "Binary/Text/ItemText" );
			}
		}
		{// キャラクター
			// Character texts come second and skip any ID the item texts already took.
			if( CCharacterText.IsSetupEnd() ) { CCharacterText.Clear(); }
			CCharacterText.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Text/CharacterText" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
			CCharacterText.SCharacterText[]	textStructArray = CCharacterText.mCharacterTextStructDic.ValueToArray();
			for( int i = 0; i < textStructArray.Length; ++i )
			{
				TextMasterModel	text = new TextMasterModel( textStructArray[ i ] );
				AddText( text , "Binary/Text/CharacterText" );
			}
		}
		{// 動物
			// Each later table can only add IDs not yet present, so the block order here is also
			// the priority order.
			if( CAnimalText.IsSetupEnd() ) { CAnimalText.Clear(); }
			CAnimalText.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Text/AnimalText" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
			CAnimalText.SAnimalText[]	textStructArray = CAnimalText.mAnimalTextStructDic.ValueToArray();
			for( int i = 0; i < textStructArray.Length; ++i )
			{
				TextMasterModel	text = new TextMasterModel( textStructArray[ i ] );
				AddText( text , "Binary/Text/AnimalText" );
			}
		}
		{// 建造物
			if( CBuildingText.IsSetupEnd() ) { CBuildingText.Clear(); }
			CBuildingText.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Text/BuildingText" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
			CBuildingText.SBuildingText[]	textStructArray = CBuildingText.mBuildingTextStructDic.ValueToArray();
			for( int i = 0; i < textStructArray.Length; ++i )
			{
				TextMasterModel	text = new TextMasterModel( textStructArray[ i ] );
				AddText( text , "Binary/Text/BuildingText" );
			}
		}
		{// 会話イベント
			// One builder is reused for every talk file path; setting its Length to 0 resets it
			// for each character.
			System.Text.StringBuilder	file_name_builder = new System.Text.StringBuilder();
			// The character table supplies the IDs that choose which talk files to load.
			if( CCharacterData.IsSetupEnd() ) { CCharacterData.Clear(); }
			CCharacterData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/CharacterData" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
			CCharacterData.SCharacterData[]	characterStructArray = CCharacterData.mCharacterDataStructDic.ValueToArray();
			for( int i = 0; i < characterStructArray.Length; ++i )
			{
				CTalkText.STalkText[]	textStructArray = null;
				// Character ID 100 is skipped and loads no talk file.
				if( characterStructArray[ i ].mCharacterId != 100 )// 百咲の会話ファイルはいらないので
				{
					// The single CTalkText table is cleared and refilled for each character, so
					// its entries are copied into models before the next character's file replaces
					// them.
					if( CTalkText.IsSetupEnd() ) { CTalkText.Clear(); }
					file_name_builder.Length = 0;
					// Character ID 3 gives the asset path Binary/Text/TalkText_3.
					file_name_builder.Append( "Binary/Text/TalkText_" ).Append( characterStructArray[ i ].mCharacterId );
					CTalkText.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( file_name_builder.ToString() , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
					textStructArray = CTalkText.mTalkTextStructDic.ValueToArray();
					for( int j = 0; j < textStructArray.Length; ++j )
					{
						TextMasterModel	text = new TextMasterModel( textStructArray[ j ] );
						// The builder's current path is passed along with each talk entry.
						AddText( text , file_name_builder.ToString() );
					}
				}
			}
		}
		{// マップ
			if( CMapText.IsSetupEnd() ) { CMapText.Clear(); }
			// Map texts rank below every talk text, so they can only fill IDs still unused at this
			// point.
			CMapText.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Text/MapText" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
			CMapText.SMapText[]	textStructArray = CMapText.mMapTextStructDic.ValueToArray();
			for( int i = 0; i < textStructArray.Length; ++i )
			{
				TextMasterModel	text = new TextMasterModel( textStructArray[ i ] );
				AddText( text , "Binary/Text/MapText" );
			}
		}
		{// 共通UI
			if( CCommonUIText.IsSetupEnd() ) { CCommonUIText.Clear(); }
			CCommonUIText.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Text/CommonUIText" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
			CCommonUIText.SCommonUIText[]	textStructArray = CCommonUIText.mCommonUITextStructDic.ValueToArray();
			for( int i = 0; i < textStructArray.Length; ++i )
			{
				TextMasterModel	text = new TextMasterModel( textStructArray[ i ] );
				AddText( text , "Binary/Text/CommonUIText" );
			}
		}
		{// UI
			if( CUIText.IsSetupEnd() ) { CUIText.Clear(); }
			// UI texts rank below the common UI texts loaded just before them.
			CUIText.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Text/UIText" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
			CUIText.SUIText[]	textStructArray = CUIText.mUITextStructDic.ValueToArray();
			for( int i = 0; i < textStructArray.Length; ++i )
			{
				TextMasterModel	text = new TextMasterModel( textStructArray[ i ] );
				AddText( text , "Binary/Text/UIText" );
			}
		}
		{// コマンド
			if( CCommandText.IsSetupEnd() ) { CCommandText.Clear(); }
			CCommandText.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Text/CommandText" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
			CCommandText.SCommandText[]	textStructArray = CCommandText.mCommandTextStructDic.ValueToArray();
			for( int i = 0; i < textStructArray.Length; ++i )
			{
				TextMasterModel	text = new TextMasterModel( textStructArray[ i ] );
				AddText( text , "Binary/Text/CommandText" );
			}
		}
		{// ナレーション
			if( CNarrationText.IsSetupEnd() ) { CNarrationText.Clear(); }
			CNarrationText.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Text/NarrationText" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
			CNarrationText.SNarrationText[]	textStructArray = CNarrationText.mNarrationTextStructDic.ValueToArray();
			for( int i = 0; i < textStructArray.Length; ++i )
			{
				TextMasterModel	text = new TextMasterModel( textStructArray[ i ] );
				AddText( text , "Binary/Text/NarrationText" );
			}
		}
		{// 看板
			if( CSignText.IsSetupEnd() ) { CSignText.Clear(); }
			CSignText.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Text/SignText" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
			CSignText.SSignText[]	textStructArray = CSignText.mSignTextStructDic.ValueToArray();
			for( int i = 0; i < textStructArray.Length; ++i )
			{
				TextMasterModel	text = new TextMasterModel( textStructArray[ i ] );
				AddText( text , "Binary/Text/SignText" );
			}
		}
		{// 障害物
			if( CObstacleText.IsSetupEnd() ) { CObstacleText.Clear(); }
			CObstacleText.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Text/ObstacleText" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
			CObstacleText.SObstacleText[]	textStructArray = CObstacleText.mObstacleTextStructDic.ValueToArray();
			for( int i = 0; i < textStructArray.Length; ++i )
			{
				TextMasterModel	text = new TextMasterModel( textStructArray[ i ] );
				AddText( text , "Binary/Text/ObstacleText" );
			}
		}
		{// イベントタイトル
			if( CEventTitleText.IsSetupEnd() ) { CEventTitleText.Clear(); }
			// Event titles are merged with the same load, snapshot and add steps; entries whose ID
			// an earlier table already took are dropped.
			CEventTitleText.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Text/EventTitleText" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
			CEventTitleText.SEventTitleText[]	textStructArray = CEventTitleText.mEventTitleTextStructDic.ValueToArray();
			for( int i = 0; i < textStructArray.Length; ++i )
			{
				TextMasterModel	text = new TextMasterModel( textStructArray[ i ] );
				AddText( text , "Binary/Text/EventTitleText" );
			}
		}
		{// カーニバル条件
			if( CCarnivalInfoText.IsSetupEnd() ) { CCarnivalInfoText.Clear(); }
			CCarnivalInfoText.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Text/CarnivalInfoText" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
			CCarnivalInfoText.SCarnivalInfoText[]	textStructArray = CCarnivalInfoText.mCarnivalInfoTextStructDic.ValueToArray();
			for( int i = 0; i < textStructArray.Length; ++i )
			{
				TextMasterModel	text = new TextMasterModel( textStructArray[ i ] );
				AddText( text , "Binary/Text/CarnivalInfoText" );
			}
		}
		{// カーニバルタイトル
			if( CCarnivalTitleText.IsSetupEnd() ) { CCarnivalTitleText.Clear(); }
			CCarnivalTitleText.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Text/CarnivalTitleText" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
			CCarnivalTitleText.SCarnivalTitleText[]	textStructArray = CCarnivalTitleText.mCarnivalTitleTextStructDic.ValueToArray();
			for( int i = 0; i < textStructArray.Length; ++i )
			{
				TextMasterModel	text = new TextMasterModel( textStructArray[ i ] );
				AddText( text , "Binary/Text/CarnivalTitleText" );
			}
		}
		{// 今日の一言
			if( CTodaysWordText.IsSetupEnd() ) { CTodaysWordText.Clear(); }
			CTodaysWordText.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Text/TodaysWordText" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
			CTodaysWordText.STodaysWordText[]	textStructArray = CTodaysWordText.mTodaysWordTextStructDic.ValueToArray();
			for( int i = 0; i < textStructArray.Length; ++i )
			{
				TextMasterModel	text = new TextMasterModel( textStructArray[ i ] );
				AddText( text , "Binary/Text/TodaysWordText" );
			}
		}
		{// クレジット
			if( CEndRollText.IsSetupEnd() ) { CEndRollText.Clear(); }
			// Credit texts follow the same steps and rank below all tables above them.
			CEndRollText.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Text/EndRollText" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
			CEndRollText.SEndRollText[]	textStructArray = CEndRollText.mEndRollTextStructDic.ValueToArray();
			for( int i = 0; i < textStructArray.Length; ++i )
			{
				TextMasterModel	text = new TextMasterModel( textStructArray[ i ] );
				AddText( text , "Binary/Text/EndRollText" );
			}
		}
		{// BGM情報
			if( CBgmText.IsSetupEnd() ) { CBgmText.Clear(); }
			CBgmText.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Text/BgmText" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
			CBgmText.SBgmText[]	textStructArray = CBgmText.mBgmTextStructDic.ValueToArray();
			for( int i = 0; i < textStructArray.Length; ++i )
			{
				TextMasterModel	text = new TextMasterModel( textStructArray[ i ] );
				AddText( text , "Binary/Text/BgmText" );
			}
		}
		{// 各ミニゲームチュートリアル情報
			if( CMiniGameTutorialText.IsSetupEnd() ) { CMiniGameTutorialText.Clear(); }
			// Loaded last, so its entries only add IDs unused by every table above.
			CMiniGameTutorialText.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<TextAsset>( "Binary/Text/MiniGameTutorialText" , Define.System.Extension.BYTES , Define.System.Language.JAPAN ) );
			CMiniGameTutorialText.SMiniGameTutorialText[] textStructArray = CMiniGameTutorialText.mMiniGameTutorialTextStructDic.ValueToArray();
			for( int i = 0; i < textStructArray.Length; ++i )
			{
				TextMasterModel text = new TextMasterModel( textStructArray[ i ] );
				AddText( text , "Binary/Text/MiniGameTutorialText" );
			}
		}
	}

	/// <summary>
	/// 設定が必要かどうか
	/// </summary>
	public bool ShouldSetup()
	{
		// True as soon as any listed table reports it isn't set up; the || chain stops at the
		// first such table.
		return	!CItemText.IsSetupEnd()					||
				!CCharacterText.IsSetupEnd()			||
				!CAnimalText.IsSetupEnd()				||
				!CBuildingText.IsSetupEnd()				||
				!CMapText.IsSetupEnd()					||
				!CCommonUIText.IsSetupEnd()				||
				!CUIText.IsSetupEnd()					||
				!CCommandText.IsSetupEnd()				||
				!CNarrationText.IsSetupEnd()			||
				!CSignText.IsSetupEnd()					||
				!CObstacleText.IsSetupEnd()				||
				!CEventTitleText.IsSetupEnd()			||
				!CCarnivalInfoText.IsSetupEnd()			||
				!CCarnivalTitleText.IsSetupEnd()		||
				!CTodaysWordText.IsSetupEnd()			||
				!CBgmText.IsSetupEnd()					||
				!CMiniGameTutorialText.IsSetupEnd();
	}

	// =================================================================================
	// [ private ] : 関数
	// =================================================================================
	/// <summary>
	/// テキストを追加する
	/// </summary>
	private void AddText( TextMasterModel text , string file_name )
	{
		// A repeated ID is ignored and the first entry is kept, where Dictionary.Add alone would
		// throw.
		if( mTexts.ContainsKey( text.Id ) )
		{
			return;
		}
		mTexts.Add( text.Id , text );
	}
}
