/*
 * Runs every scene change in the game, treating scenes as SceneController objects kept in a
 * serialized array indexed by their NameEnum value. A request goes through GoToNext, which blocks
 * input and records the origin scene, then BeginTransition and FadeOut. When the fade ends, the
 * old scene is destroyed and a dispose step is queued for LateUpdate. That step notifies the
 * persistent factories and managers, unloads assets and only then swaps the active scene and calls
 * LoadData. When loading finishes, shared objects are set up, the scene is created, it fades in
 * and input is re-enabled.
 */
using System.Collections;
using Define;
using SystemSave = Define.System.Save;

/// <summary>
/// シーン制御を担うクラス.
/// </summary>
public class SceneManager : SingletonMonoBehaviour<SceneManager>, IDontDestroy
{
	//***************************************************
	// メンバー変数.
	//***************************************************

	[UnityEngine.SerializeField]
	private SceneController[] mScenes = null;

	/// <summary>
	/// Start loads this scene with no fade-out or fade-in, because mNextScene is still null at that
	/// point.
	/// </summary>
	private readonly Scene.NameEnum mFirstScene = Define.Scene.NameEnum.Title;

	/// <summary>
	/// Stays pointing at the old, already destroyed scene until the dispose step swaps it, so Scene
	/// still reports the old name during Dispose.
	/// </summary>
	private SceneController mActiveScene = null;    // 現在有効なシーン.
	/// <summary>
	/// Non-null only while a transition is in progress, and GoToNext rejects new requests until it
	/// is cleared.
	/// </summary>
	private SceneController mNextScene = null;  // 次に有効にするシーン.

	/// <summary>
	/// Static caches filled on first access and never refreshed; Unity's GetComponentsInChildren
	/// returns only active children by default.
	/// </summary>
	private static IDontDestroy[] mManagers = null;
	private static IDontDestroy[] mFactories = null;

	/// <summary>
	/// Run once by LateUpdate, which clears the field first, so the dispose step never repeats on
	/// the next frame.
	/// </summary>
	private System.Action mDisposeCallback = null;
	/// <summary>
	/// Called every LateUpdate while a load is running, to push progress to the fade gauge.
	/// </summary>
	private System.Action mUpdatedCallback = null;

	/// <summary>
	/// Request total taken when loading starts, used as the gauge maximum.
	/// </summary>
	private int mRequestCount = 0;
	private IMultipleLoadHelper mLoadHelper = null;

	/// <summary>
	/// Stays None for the first scene loaded by Start, because GoToNext never ran for it.
	/// </summary>
	private Scene.NameEnum mFromScene = Define.Scene.NameEnum.None;

	[UnityEngine.SerializeField]
	private float mFadeTime = 0.5f;

	//キューイングされたシーンを保持

	private Scene.NameEnum mQueueingScene = Define.Scene.NameEnum.None;

	//***************************************************
	// プロパティ.
	//***************************************************

	public Scene.NameEnum Scene { get { return this.GetSceneName(mActiveScene); } }

	public Scene.NameEnum FromScene { get { return mFromScene; } }

	private static IDontDestroy[] Managers {
		get {
			if (mManagers == null) {
				UnityEngine.GameObject parent = UnityEngine.GameObject.Find("ManagerCollection");
				mManagers = parent.GetComponentsInChildren<IDontDestroy>();
			}
			return mManagers;
		}
	}

	private static IDontDestroy[] Factories {
		get {
			if (mFactories == null) {
				UnityEngine.GameObject parent = UnityEngine.GameObject.Find("FactoryCollection");
				mFactories = parent.GetComponentsInChildren<IDontDestroy>();
			}
			return mFactories;
		}
	}

	//***************************************************
	// public 関数.
	//***************************************************

	// ゲームを最初からやりなおす.
	public void GoToTitle(SystemSave.SlotEnum slot = SystemSave.SlotEnum.None)
	{
		// The array order must match NameEnum; if the element is not of the expected type, `as`
		// yields null and GoToNext ignores the request.
		TitleSceneController scene = mScenes[(int)Define.Scene.NameEnum.Title] as TitleSceneController;
		this.GoToNext(scene, slot);
	}

	// メイン
	public void GoToFarm(SystemSave.SlotEnum slot = SystemSave.SlotEnum.None)
	{
		FarmSceneController scene = mScenes[(int)Define.Scene.NameEnum.Farm] as FarmSceneController;
		this.GoToNext(scene, slot);
	}

	// イベントシーンへ
	public void GoToEvent(SystemSave.SlotEnum slot = SystemSave.SlotEnum.None)
	{
		EventSceneController scene = mScenes[(int)Define.Scene.NameEnum.Event] as EventSceneController;
		this.GoToNext(scene, slot);
	}

	// シューティングゲームへ.
	public void GoToShooting(SystemSave.SlotEnum slot = SystemSave.SlotEnum.None)
	{
		ShootingSceneController scene = mScenes[(int)Define.Scene.NameEnum.Shooting] as ShootingSceneController;
		this.GoToNext(scene, slot);
	}

	// 虫相撲ゲームへ.
	public void GoToBugRace(SystemSave.SlotEnum slot = SystemSave.SlotEnum.None)
	{
		BugRaceSceneController scene = mScenes[(int)Define.Scene.NameEnum.BugRace] as BugRaceSceneController;
		this.GoToNext(scene, slot);
	}

	// 西瓜ゲームへ.
	public void GoToWatermelon(SystemSave.SlotEnum slot = SystemSave.SlotEnum.None)
	{
		WatermelonSceneController scene = mScenes[(int)Define.Scene.NameEnum.Watermelon] as WatermelonSceneController;
		this.GoToNext(scene, slot);
	}

	// 銅版画ゲームへ.
	public void GoToLithography(SystemSave.SlotEnum slot = SystemSave.SlotEnum.None)
	{
		LithographySceneController scene = mScenes[(int)Define.Scene.NameEnum.Lithography] as LithographySceneController;
		this.GoToNext(scene, slot);
	}

	// ムービーへ.
	public void GoToMovie(SystemSave.SlotEnum slot = SystemSave.SlotEnum.None)
	{
		MovieSceneController scene = mScenes[(int)Define.Scene.NameEnum.Movie] as MovieSceneController;
		this.GoToNext(scene, slot);

	}

	// 競馬へ.
	public void GoToHorseRace( SystemSave.SlotEnum slot = SystemSave.SlotEnum.None )
	{
		HorseRaceSceneController scene = mScenes [ ( int )Define.Scene.NameEnum.HorseRace ] as HorseRaceSceneController;
		this.GoToNext( scene, slot );
	}

	// お宝を探してのシーンへ.
	public void GoToTreasure(SystemSave.SlotEnum slot = SystemSave.SlotEnum.None)
	{
		TreasureSceneController scene = mScenes[(int)Define.Scene.NameEnum.Treasure] as TreasureSceneController;
		this.GoToNext(scene, slot);
	}

	/// <summary>
	/// キューイングされているシーンに遷移する.
	/// </summary>
	public void GoToQueueingScene(SystemSave.SlotEnum slot = SystemSave.SlotEnum.None)
	{
		// With nothing queued, the fallback destination is the farm scene.
		if (mQueueingScene == Define.Scene.NameEnum.None)
		{
			this.GoToFarm(slot);
		}
		else
		{
			this.GoToNext(mScenes[(int)mQueueingScene], slot);
		}
		// The queue is cleared even when GoToNext ignored the request because another transition
		// was pending.
		mQueueingScene = Define.Scene.NameEnum.None;
	}

	/// <summary>
	/// 遷移するシーンをキューイングする.
	/// </summary>
	public void SetQueueingScene(Scene.NameEnum scene)
	{
		mQueueingScene = scene;
	}


	//***************************************************
	// プロセス.
	//***************************************************

	// 初期化処理.
	private IEnumerator Start()
	{
		//正常にSteamにログインできているかチェック
		if ( !SteamManager.Initialized )
		{
			// Runs when Steam reports no successful login.
			UnityEngine.Application.Quit();
		}
		// Graphic options are applied before the first scene is initialized.
		yield return SystemUtility.ApplyGraphicOptions();
		mActiveScene = mScenes[(int)mFirstScene];
		mActiveScene.Initialize();
		// The empty slot and null mNextScene route this call straight to LoadData as the first
		// scene.
		this.BeginTransition(SystemSave.SlotEnum.None);
	}

	// アップデート後処理.
	private void LateUpdate()
	{
		if (mUpdatedCallback != null) {
			mUpdatedCallback();
		}
		if (mDisposeCallback != null) {
			// The callback is copied and cleared before Dispose runs, because Dispose finishes
			// later inside a coroutine.
			System.Action cb = mDisposeCallback;
			mDisposeCallback = null;
			this.Dispose(cb);
		}

		//プレイ中のみプレイ時間を加算
		if ( mActiveScene != mScenes [ 0 ] && SingletonMonoBehaviour<UserManager>.Instance.User != null )
		{
			SingletonMonoBehaviour<UserManager>.Instance.User.AddPlayTime( UnityEngine.Time.deltaTime );
		}
	}

	//***************************************************
	// private 関数.
	//***************************************************

	// シーン名の取得.
	private Scene.NameEnum GetSceneName(SceneController scene)
	{
		// The match is by runtime type, so a null or unlisted controller gives None.
		if (scene != null) {
			if (scene is TitleSceneController) {
				return Define.Scene.NameEnum.Title;
			} else if (scene is FarmSceneController) {
				return Define.Scene.NameEnum.Farm;
			} else if(scene is EventSceneController) {
				return Define.Scene.NameEnum.Event;
			} else if (scene is BugRaceSceneController)
			{
				return Define.Scene.NameEnum.BugRace;
			}
			else if (scene is ShootingSceneController)
			{
				return Define.Scene.NameEnum.Shooting;
			}
			else if (scene is WatermelonSceneController)
			{
				return Define.Scene.NameEnum.Watermelon;
			}
			else if (scene is LithographySceneController)
			{
				return Define.Scene.NameEnum.Lithography;
			}
			else if (scene is MovieSceneController)
			{
				return Define.Scene.NameEnum.Movie;
			}
			else if ( scene is TreasureSceneController )
			{
				return Define.Scene.NameEnum.Treasure;
			}
			else if ( scene is HorseRaceSceneController )
			{
				return Define.Scene.NameEnum.HorseRace;
			}

		}
		return Define.Scene.NameEnum.None;
	}

	// 次のシーンへ.
	private void GoToNext(SceneController scene, SystemSave.SlotEnum slot)
	{
		// A null scene or a pending transition makes the call a silent no-op, with input left
		// unchanged.
		if (scene == null || mNextScene != null) {
			return;
		}
		DisableInput();
		// Captured before any swap, so the create and dispose hooks later receive the scene being
		// left.
		mFromScene = this.Scene;
		mNextScene = scene;
		mNextScene.Initialize();
		this.BeginTransition(slot);
	}

	// トランジション開始.
	private void BeginTransition(SystemSave.SlotEnum slot)
	{
		// Only Start reaches this branch, loading the already active scene as the first scene.
		if (mNextScene == null) {
			// タイトルからの場合.
			this.LoadData(mActiveScene, true, slot);
			return;
		}
		this.FadeOut(
			()=>{
				mActiveScene.DestroyScene();
				// Work after the fade is deferred to LateUpdate, so the swap and load happen only
				// after Dispose finishes unloading.
				mDisposeCallback = () => {
					mActiveScene = mNextScene;
					mNextScene = null;
					this.LoadData(mActiveScene, false, slot);
				};
			}
		);
	}

	// データの読み込み.
	private void LoadData(SceneController scene, bool is_first_scene, SystemSave.SlotEnum slot)
	{
		SingletonMonoBehaviour<UserManager>.Instance.TryLoadUserModel( slot );
		// This start tick is never read afterwards.
		int time_start = System.Environment.TickCount;
		mLoadHelper = scene.LoadData(
			() => {
				this.SetupCommonManagementObjects();
				scene.CreateManagementObjects();
				this.CreateScene(!is_first_scene);
			}
		);
		// With no helper returned, there is no progress tracking and the gauge stays as it was.
		if (mLoadHelper == null) {
			return;
		}
		mRequestCount = mLoadHelper.RequestCount;
		mUpdatedCallback = () => {
			if (mLoadHelper == null) {
				return;
			}
			// Example: a load that began with 10 requests and has 4 left shows a gauge value of 6
			// out of 10.
			SingletonMonoBehaviour<FadeManager>.Instance.SetGaugeValue(mRequestCount - mLoadHelper.RequestCount, mRequestCount);
		};
	}

	// 共通管理オブジェクトの適用.
	private void SetupCommonManagementObjects()
	{
		if (Factories != null) {
			for (int i = 0; i < Factories.Length; i++) {
				IDontDestroy factory = Factories[i];
				if (factory == null) {
					continue;
				}
				// Factories are notified before managers, each with the origin scene and the new
				// active scene.
				factory.CreateAtScene(this.FromScene, this.Scene);
			}
		}
		if (Managers != null) {
			for (int i = 0; i < Managers.Length; i++) {
				IDontDestroy manager = Managers[i];
				if (manager == null) {
					continue;
				}
				manager.CreateAtScene(this.FromScene, this.Scene);
			}
		}
	}
	
	// シーンの作成.
	private void CreateScene(bool with_fade_in)
	{
		int time_start = System.Environment.TickCount;

		// Runs only after any fade-in, so input stays blocked until the scene is fully shown.
		System.Action action = () => {
			mActiveScene.FixedCreate();
			this.EnableInput();
		};

		mActiveScene.CreateScene(
			() => {
				if (with_fade_in) {
					this.FadeIn(action);
				}
				else {
					action();
				}
			}
		);

		// Resetting these ends gauge updates in LateUpdate and marks the load as finished.
		mRequestCount = 0;
		mLoadHelper = null;
		mUpdatedCallback = null;
	}

	// フェードアウト開始.
	private void FadeOut(System.Action end_callback)
	{
		// Three fade styles: a full-screen fade for Movie, a Transition UI for event hops or Movie
		// to Farm, and the Loading UI otherwise. Example: Title to Event fails the second test
		// because the origin is Title, so it gets the Loading UI.
		Scene.NameEnum next = this.GetSceneName(mNextScene);
		if (	next == Define.Scene.NameEnum.Movie 
				|| ( this.Scene == Define.Scene.NameEnum.Movie && next == Define.Scene.NameEnum.Event ) )
		{
			//ムービー遷移は全画面フェードにする
			SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(mFadeTime, () => {
				end_callback();
			});
		}
		else if (
				( this.Scene == Define.Scene.NameEnum.Movie && next == Define.Scene.NameEnum.Farm ) || //ムービーからの戻りを特別処理
				( ( next == Define.Scene.NameEnum.Event || this.Scene == Define.Scene.NameEnum.Event ) && this.Scene != Define.Scene.NameEnum.Title ) )	//イベントシーンの遷移が発生
		{
			SingletonMonoBehaviour<FadeManager>.Instance.FadeOutUI(FadeManager.UI.Transition, () => {
				end_callback();
			});
		}
		else
		{
			SingletonMonoBehaviour<FadeManager>.Instance.FadeOutUI(FadeManager.UI.Loading, () => {
				end_callback();
			});
		}
	}

	// フェードイン開始.
	private void FadeIn(System.Action end_callback)
	{
		// Here Scene is already the new scene; any transition touching Event plays the UI fade-in
		// first, then a full-screen fade.
		if ( this.Scene == Define.Scene.NameEnum.Event ||
			mFromScene == Define.Scene.NameEnum.Event )
		{
			//イベントシーンではイベントシーンのトランジションを再生
			SingletonMonoBehaviour<FadeManager>.Instance.FadeInUI( () => {
				SingletonMonoBehaviour<FadeManager>.Instance.FadeIn( mFadeTime, end_callback );
			} );
		}
		else if (	this.Scene == Define.Scene.NameEnum.Movie ||
				( mFromScene == Define.Scene.NameEnum.Movie && this.Scene != Define.Scene.NameEnum.Farm ) )
		{
			//ムービーへの遷移は全画面フェード
			SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(mFadeTime, () => {
				end_callback();
			});
		}
		else
		{
			SingletonMonoBehaviour<FadeManager>.Instance.FadeInUI(() => {
				end_callback();
			});
		}
	}

	// シーン内の入力を受けられるようにする.
	private void EnableInput()
	{
		SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
	}

	// シーン内の入力を受けられないようにする.
	private void DisableInput()
	{
		SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
	}

	// 廃棄.
	private void Dispose(System.Action end_callback)
	{
		if (Factories != null) {
			for (int i = 0; i < Factories.Length; i++) {
				IDontDestroy factory = Factories[i];
				if (factory == null) {
					continue;
				}
				// The target name comes from mNextScene, since the active scene has not been
				// swapped yet.
				factory.DisposeAtScene(this.FromScene, this.GetSceneName(mNextScene));
			}
		}
		if (Managers != null) {
			for (int i = 0; i < Managers.Length; i++) {
				IDontDestroy manager = Managers[i];
				if (manager == null) {
					continue;
				}
				manager.DisposeAtScene(this.FromScene, this.GetSceneName(mNextScene));
			}
		}
		// end_callback runs only after unused assets are unloaded and a garbage collection has
		// been forced.
		StartCoroutine(
			SystemUtility.UnloadUnusedAssets(
				() => {
					System.GC.Collect();
					if (end_callback != null) {
						end_callback();
					}
				}
			)
		);
	}

	//***************************************************
	// インターフェイスの実装.
	//***************************************************

	public void CreateAtScene(Scene.NameEnum from, Scene.NameEnum to)
	{
	}

	/// <summary>
	/// Both IDontDestroy hooks are empty, so if this object appears among the cached managers or
	/// factories, its notifications have no effect.
	/// </summary>
	public void DisposeAtScene(Scene.NameEnum from, Scene.NameEnum to)
	{
	}
}
