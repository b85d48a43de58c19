/*
 * Builds one CharacterMasterModel per row of the character table. Each model gets AI data and
 * periodic response talk, loaded from separate assets named after the character ID. Character 100
 * gets neither and is built with null for both. The static CCharacterResponseTalk loader is shared
 * by every character, so each pass clears it, loads that character's file and reads the rows out.
 * ShouldSetup checks only the main character table.
 */
using System.Text;
using System.Collections.Generic;

/// <summary>
/// CharacterMaster のコレクション。
/// </summary>
public class CharacterMasterCollection : IMasterCollection {
	//========================================
	// フィールド
	//========================================
	/// <summary>キャラクターデータ。</summary>
	private Dictionary<int, CharacterMasterModel> mCharacters = new Dictionary<int, CharacterMasterModel>( );

	//========================================
	// コンストラクタ
	//========================================
	public CharacterMasterCollection( ) {
	}

	//========================================
	// プロパティ
	//========================================
	public int[] CharacterIds {
		get {
			return this.mCharacters.KeyToArray( );
		}
	}

	//========================================
	// パブリックメソッド
	//========================================
	/// <summary>
	/// ID に一致するキャラクター情報を返します。
	/// </summary>
	public CharacterMasterModel GetCharacter( int id ) {
		return this.mCharacters.GetValue( id );
	}

	//========================================
	// IMasterCollection
	//========================================
	/// <summary>
	/// わりふり用のデータを構築する。
	/// </summary>
	public void Setup( ) {
		this.mCharacters.Clear( );
		// One builder is reused for both asset paths, and its Length is reset to zero before each
		// new path.
		StringBuilder tCharacterId = new StringBuilder( );
		CCharacterData.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>( "Binary/CharacterData", Define.System.Extension.BYTES, Define.System.Language.JAPAN ) );
		CCharacterData.SCharacterData[] tDatas = CCharacterData.mCharacterDataStructDic.ValueToArray( );

		// キャラクター AI 情報とキャラクター定期応答データを読み込む。
		for( int i = 0; i < tDatas.Length; i++ ) {
			// プレイヤーの情報は除外
			CharacterAiData tAiData = null;
			CCharacterResponseTalk.SCharacterResponseTalk[] tResponseTalk = null;
			if( tDatas[ i ].mCharacterId != 100 ) {
				tCharacterId.Length = 0;
				// The path is the prefix plus the ID, so ID 3 gives CharacterAI/CharacterAI_3. It
				// is loaded with the "Asset" extension rather than as a binary file.
				tCharacterId.Append( "CharacterAI/CharacterAI_" ).Append( tDatas[ i ].mCharacterId );
				tAiData = SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<CharacterAiData>( tCharacterId.ToString( ), "Asset", Define.System.Language.JAPAN );
				// The talk table is static and shared. Clearing it after a finished load keeps the
				// previous character's rows out of this character's data.
				if( CCharacterResponseTalk.IsSetupEnd( ) ) {
					CCharacterResponseTalk.Clear( );
				}
				tCharacterId.Length = 0;
				tCharacterId.Append( "Binary/CharacterResponseTalk/CharacterResponseTalk_" ).Append( tDatas[ i ].mCharacterId );
				CCharacterResponseTalk.Setup( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<UnityEngine.TextAsset>( tCharacterId.ToString( ), Define.System.Extension.BYTES, Define.System.Language.JAPAN ) );
				// Read right after this character's load, so the model receives only this
				// character's talk rows.
				tResponseTalk = CCharacterResponseTalk.mCharacterResponseTalkStructDic.ValueToArray( );
			}
			CharacterMasterModel tData = new CharacterMasterModel( tDatas[ i ], tAiData, tResponseTalk );
			this.mCharacters.Add( tData.Id, tData );
		}
	}

	public bool ShouldSetup( ) {
		return !CCharacterData.IsSetupEnd( );
	}
}
