/*
 * Base class for scene controllers that build a scene from up to three prefabs named in serialized
 * fields: a manager, a factory and contents. Each is loaded through AssetBundleManager from a
 * fixed folder prefix plus its name, with the Japanese language setting. AddLoadRequest lets
 * derived classes queue the same three paths on a load helper in advance. CreateManagementObjects
 * instantiates the manager and factory, CreateScene instantiates the contents and then calls its
 * callback, and DestroyScene destroys whatever exists and clears the fields. An empty name skips
 * that prefab everywhere, and each object is created at most once until it is destroyed.
 */
using UnityEngine;

/// <summary>
/// シーンごとに用意するコントローラのため、それに使うための骨組みを作っています
/// </summary>
public abstract class SceneController : MonoBehaviour
{
	//=========================================================================
	#region 定数
	/// <summary>
	/// シーンのコンテンツ用プレハブのパス
	/// </summary>
	static readonly string CONTENTS_PATH = "Prefabs/Scene/Contents/";
	/// <summary>
	/// シーンのマネージャ用プレハブのパス
	/// </summary>
	static readonly string MANAGER_PATH = "Prefabs/Scene/Managers/";
	/// <summary>
	/// シーンのファクトリ用プレハブのパス
	/// </summary>
	static readonly string FACTORY_PATH = "Prefabs/Scene/Factories/";
	#endregion

	#region 変数
	/// <summary>
	/// シーンのコンテンツ用プレハブの名前
	/// </summary>
	[SerializeField]
	string mContentsName;

	/// <summary>
	/// シーンのコンテンツ用GameObject
	/// </summary>
	GameObject mContents;

	/// <summary>
	/// シーンのマネージャ用プレハブの名前
	/// </summary>
	[SerializeField]
	string mManagerName;

	/// <summary>
	/// シーンのマネージャ用GameObject
	/// </summary>
	GameObject mManager;

	/// <summary>
	/// シーンのファクトリ用プレハブの名前
	/// </summary>
	[SerializeField]
	string mFactoryName;

	/// <summary>
	/// シーンのファクトリ用GameObject
	/// </summary>
	GameObject mFactory;
	#endregion

	#region プロパティ
	/// <summary>
	/// シーンのコンテンツ用GameObject
	/// </summary>
	public GameObject Contents
	{
		// Null until CreateScene instantiates the contents, and again after DestroyScene.
		get { return mContents; }
	}
	#endregion

	#region 公開メソッド
	/// <summary>
	/// シーンの初期化
	/// </summary>
	public virtual void Initialize()
	{
	}

	/// <summary>
	/// データロード
	/// </summary>
	/// <param name="end_callback">終了コールバック</param>
	public virtual IMultipleLoadHelper LoadData( System.Action end_callback )
	{
		// The default loads nothing: the callback runs synchronously and callers get a null helper
		// back.
		if( end_callback != null )
		{
			end_callback();
		}
		return null;
	}

	/// <summary>
	/// シーンのManagementObjects作成
	/// </summary>
	public virtual void CreateManagementObjects()
	{
		// The null check keeps repeated calls from creating a second manager. An empty name
		// creates nothing.
		if( mManager == null && !string.IsNullOrEmpty( mManagerName ) )
		{
			// Cast with as, so a loaded asset that is not a GameObject leaves the field null.
			mManager = Instantiate( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<Object>( MANAGER_PATH + mManagerName, Define.System.Extension.PREFAB, Define.System.Language.JAPAN ) ) as GameObject;
		}

		if( mFactory == null && !string.IsNullOrEmpty( mFactoryName ) )
		{
			mFactory = Instantiate( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<Object>( FACTORY_PATH + mFactoryName, Define.System.Extension.PREFAB, Define.System.Language.JAPAN ) ) as GameObject;
		}
	}

	/// <summary>
	/// シーンの初期作成
	/// </summary>
	/// <param name="end_callback">終了時コールバック</param>
	public virtual void CreateScene( System.Action end_callback )
	{
		// The null check means later calls reuse the existing contents instead of instantiating
		// them again.
		if( mContents == null && !string.IsNullOrEmpty( mContentsName ) )
		{
			//ManagerやFactoryとは違いContentは常に読み込む
			mContents = Instantiate( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAsset<Object>( CONTENTS_PATH + mContentsName, Define.System.Extension.PREFAB, Define.System.Language.JAPAN ) ) as GameObject;
		}

		// The callback runs synchronously, right after instantiation, in this default version.
		if( end_callback != null )
		{
			end_callback();
		}
	}

	/// <summary> シーンの必要最低限の初期作成 </summary>
	public virtual void FixedCreate()
	{
	}

	/// <summary>
	/// シーンの削除が必要になったらコール
	/// </summary>
	public virtual void DestroyScene()
	{
		// Unity's Destroy finishes at the end of the frame, but the fields are nulled now, so a
		// following Create call builds new objects at once.
		if( mContents != null )
		{
			Destroy( mContents );
			mContents = null;
		}

		if( mManager != null )
		{
			Destroy( mManager );
			mManager = null;
		}

		if( mFactory != null )
		{
			Destroy( mFactory );
			mFactory = null;
		}
	}
	#endregion

	#region 非公開メソッド
	/// <summary>
	/// ロードリクエスト
	/// </summary>
	/// <param name="load_helper">IMultipleLoadHelper</param>
	protected void AddLoadRequest( IMultipleLoadHelper load_helper )
	{
		// Managerのロード
		if( !string.IsNullOrEmpty( mManagerName ) )
		{
			// These are the same paths the create methods load, queued in manager, factory,
			// contents order, and empty names are skipped just as they are there.
			load_helper.AddRequest( MANAGER_PATH + mManagerName, Define.System.Extension.PREFAB, Define.System.Language.JAPAN );
		}

		// Factoryのロード
		if( !string.IsNullOrEmpty( mFactoryName ) )
		{
			load_helper.AddRequest( FACTORY_PATH + mFactoryName, Define.System.Extension.PREFAB, Define.System.Language.JAPAN );
		}

		// Contetsのロード
		if( !string.IsNullOrEmpty( mContentsName ) )
		{
			load_helper.AddRequest( CONTENTS_PATH + mContentsName, Define.System.Extension.PREFAB, Define.System.Language.JAPAN );
		}
	}
	#endregion
}
