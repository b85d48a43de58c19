/*
 * Stores serializable objects as JSON files under a per-user folder and reads them back, with
 * optional encryption marked by a text prefix. Initialize, run from Awake, takes the Steam user
 * data folder when Steam is initialized and the call succeeds, and otherwise the persistent data
 * path. Save, Load, Delete and IsExist all refuse to work before that. Save writes the JSON, or
 * CRYPTED_SIGN followed by its encrypted form, as one BinaryWriter string. Load reads that string,
 * runs it through Zipper.UnzipString, decrypts it when it begins with CRYPTED_SIGN, and then
 * deserializes it.
 */
using UnityEngine;
using System;
using System.IO;

public class SaveDataManager : SingletonMonoBehaviour<SaveDataManager> , IDontDestroy
{
	// =================================================================================
	// 列挙型
	// =================================================================================
	public enum Result
	{
		Success = 0,
		Failure,
		NotFound,
		/// <summary>
		/// Returned by Save, Load and Delete when Initialize has not yet run.
		/// </summary>
		NotInitalized,
	}

	// =================================================================================
	// 定数
	// =================================================================================
	private const string		CRYPTED_SIGN = "crypted";			// 暗号化判定用の文字列

	// =================================================================================
	// フィールドプロパティ
	// =================================================================================
	private bool				mIsInitialized = false;				// 初期化されたかどうか
	/// <summary>
	/// Folder for every save file; each file sits at mDataPath/file_name.json.
	/// </summary>
	private string				mDataPath = string.Empty;			// セーブデータの保存パス

	// =================================================================================
	// [ public ] : 関数
	// =================================================================================
	/*!
	@brief  Jsonに変換し、バイナリ形式で検索パスのデータディレクトリに保存する※Jsonに変換出来ない型には非対応
	@param  save_data : 任意のIDataオブジェクト
	@param  file_name : セーブデータのファイル名（.jsonは不要）
	*/
	public Result Save<T>( T save_data , string file_name , bool crypt = false )
	{
		if( !mIsInitialized )
		{
			return Result.NotInitalized;
		}

		// ファイルパスの結合
		string file_path = string.Format("{0}/{1}.json" , mDataPath , file_name );

		// SaveData型からjson型へ変換
		string		save_data_json = JsonUtility.ToJson( save_data );

		// 暗号化する場合
		if( crypt )
		{
			// 暗号化
			save_data_json = CRYPTED_SIGN + Crypt.Encrypt( save_data_json );
		}
		// BinaryWriter stores this string with a length prefix, which BinaryReader.ReadString in
		// Load depends on.
		string		data = save_data_json;

		// Success is set only when the write block completes; an exception from opening or writing
		// the file propagates instead of returning Failure.
		Result		result = Result.Failure;
		// 保存
		using( var file_stream = new FileStream( file_path , FileMode.Create , FileAccess.Write ) )
		using( var writer = new BinaryWriter( file_stream ) )
		{
			// 保存
			writer.Write( data );
			// ファイルを閉じる
			writer.Close();
			file_stream.Close();
			result = Result.Success;
		}
		return result;
	}

	/*!
	@brief  データディレクトリからバイナリファイルを読み込み、UnZipし、Json形式からセーブデータ型ヘ展開する
	@param  load_data : 任意のIDataオブジェクト
	@param  file_name : セーブファイル名
	*/
	public Result Load<T>( out T load_data , string file_name )
	{
		// メモリ確保
		load_data = default( T );

		// load_data already holds default(T), so every early return leaves it at that value.
		if( !mIsInitialized )
		{
			return Result.NotInitalized;
		}

		// ファイルパスの結合
		string file_path = string.Format("{0}/{1}.json" , mDataPath , file_name );

		// ファイルが存在していなかったら
		if( !File.Exists( file_path ) )
		{
			// A missing file is reported as NotFound rather than Failure.
			return Result.NotFound;
		}

		Result		result = Result.Failure;
		// 読み込み作業
		using( var file_stream = new FileStream( file_path , FileMode.Open , FileAccess.Read ) )
		using( var reader = new BinaryReader( file_stream ) )
		{
			// データ読み込み
			string		load_text = reader.ReadString();

			// ファイルを閉じる
			reader.Close();
			file_stream.Close();
			// データを戻す
			string		load_json;
			// Reconstitute unzips the text first, then strips the CRYPTED_SIGN prefix and decrypts
			// the rest when the prefix is present.
			Reconstitute( load_text , out load_json );
			load_data = JsonUtility.FromJson<T>( load_json );
			result = Result.Success;
		}
		return result;
	}

	/// <summary>
	/// セーブファイルを削除する
	/// </summary>
	/// <param name="file_name">セーブファイル名</param>
	public Result Delete( string file_name )
	{
		if( !mIsInitialized )
		{
			return Result.NotInitalized;
		}

		// ファイルパスの結合
		string file_path = string.Format("{0}/{1}.json" , mDataPath , file_name );

		// ファイルが存在していなかったら
		if( !File.Exists( file_path ) )
		{
			// Deleting a file that doesn't exist reports NotFound instead of calling File.Delete.
			return Result.NotFound;
		}

		// 削除
		File.Delete( file_path );

		return Result.Success;
	}

	/// <summary>
	/// 引数のファイルが存在しているかどうか
	/// </summary>
	/// <returns>存在しているかどうか</returns>
	/// <param name="file_name">ファイル名</param>
	public bool IsExist( string file_name )
	{
		if( !mIsInitialized )
		{
			return false;
		}

		// ファイルパスの結合
		string file_path = string.Format("{0}/{1}.json" , mDataPath , file_name );

		// ファイルが存在していなかったら
		if( !File.Exists( file_path ) )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// いずれかのスロットのセーブデータが存在しているかどうか
	/// </summary>
	/// <returns>存在しているかどうか</returns>
	public bool IsExist()
	{
		// Tries slot values 0 to 3, each cast to the slot enum and mapped to a file name, and
		// stops at the first file found.
		for( int i=0; i<4; ++i )
		{
			if( IsExist( Define.System.Save.SlotToFileName( ( Define.System.Save.SlotEnum )i ) ) )
			{
				return true;
			}
		}
		return false;
	}

	// =================================================================================
	// [ private ] : 関数
	// =================================================================================
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		Initialize();
	}

	/// <summary>
	/// 破棄
	/// </summary>
	protected override void OnDestroy()
	{
		Dispose();
		base.OnDestroy();
	}

	/// <summary>
	/// セーブデータのパスを確定し、初期化する
	/// </summary>
	private void Initialize()
	{
		// Set before the path is chosen, so all operations are enabled once Awake finishes.
		mIsInitialized = true;

		// データパスを設定
		bool suc = false;
		if( SteamManager.Initialized )
		{
			// Returns false when the folder can't be obtained, which falls through to the
			// persistent data path; the second argument is the buffer size for the returned path.
			suc = Steamworks.SteamUser.GetUserDataFolder( out mDataPath , 260 );
		}
		if( !suc )
		{
			mDataPath = Application.persistentDataPath;
		}
	}

	/// <summary>
	/// 解放作業を行う
	/// </summary>
	private void Dispose()
	{
	}

	/// <summary>
	/// 復元データの中身を再構要素を作る
	/// </summary>
	private void Reconstitute( string data_zip , out string data_json )
	{
		// 解凍する
		data_json = Zipper.UnzipString( data_zip );
		// 暗号化の文字列から始まっていたら
		if( data_json.StartsWith( CRYPTED_SIGN ) )
		{
			// 復元する
			data_json = Crypt.Decrypt( data_json.Substring( CRYPTED_SIGN.Length ) );
		}
	}

	/// <summary>
	/// シーンが切り替わった時のゲームの状態を生成する
	/// </summary>
	public void CreateAtScene( Define.Scene.NameEnum from , Define.Scene.NameEnum to )
	{
	}

	/// <summary>
	/// シーンが切り替わった時にバックアップする
	/// </summary>
	public void DisposeAtScene( Define.Scene.NameEnum from , Define.Scene.NameEnum to )
	{
	}
}
