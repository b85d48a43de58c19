/*
 * Shows short on-screen log lines, with an optional item, character or other icon, in up to three
 * stacked slots. Callers queue requests. Update counts down each shown line, plays its exit once
 * time is up and no animation is running, and takes the next request only when no slot is still
 * animating and updates are enabled. Each new line goes into slot 0 and pushes older lines down
 * one slot, and the line in the last slot is dropped. Initialize must run first, because it sets
 * up the slot animators and enables processing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
/*
 * @file   EventLogUIPartController.cs
 * @brief  イベントログコントロール
 * @date   20180913
 */
public class EventLogUIPartController : UIPartController
{
  public void Initialize()
  {
    // Requires at least three serialized slots. The third slot gets no exit hash, so its Exit does
    // nothing and its line is only replaced.
    if ( mLogContents[0] != null ) { mLogContents[0].Initialize( LOG_1_ENTER_HASH, LOG_1_EXIT_HASH ); }
    if ( mLogContents[1] != null ) { mLogContents[1].Initialize( LOG_2_ENTER_HASH, LOG_2_EXIT_HASH ); }
    if ( mLogContents[2] != null ) { mLogContents[2].Initialize( LOG_3_ENTER_HASH ); }
    // Requests queued before this are kept and start showing on the next Update.
    mIsEnableUpdate = true;
  }
  //============================================================
  // 外部からログを追加するメソッド
  //============================================================
  public void AddLogRequest( string text, int item_id )
  {
    // Only queues the request; it is shown at the earliest on the next Update. Here the id is an
    // item id, which is resolved through the item master.
    mLogRequests.Enqueue( new LogModel( text, LogIconType.Item, item_id ) );
  }

  public void AddCharacterLogRequest( string text, int sprite_id )
  {
    mLogRequests.Enqueue( new LogModel( text, LogIconType.Character, sprite_id ) );
  }

  public void AddOtherIconLogRequest( string text, int sprite_id )
  {
    mLogRequests.Enqueue( new LogModel( text, LogIconType.Other, sprite_id ) );
  }

  public void HideAllLog()
  {
    // Only deactivates the slot objects. mLogs and the queue are left as they are, so timers keep
    // running and pending requests can still appear later.
    for (int i = 0; i < mLogContents.Length; i++)
    {
      mLogContents[i].Hide();
    }
  }

  public void SetEnableUpdate( bool value )
  {
    // Pauses only the taking of new requests, while display timers and exits keep running in
    // Update.
    mIsEnableUpdate = value;
  }


  //============================================================
  // Log 実体
  //============================================================
  private static readonly int LOG_1_ENTER_HASH = Animator.StringToHash( "UI_EventLog_01_01" );
  private static readonly int LOG_1_EXIT_HASH  = Animator.StringToHash( "UI_EventLog_01_02" );
  private static readonly int LOG_2_ENTER_HASH = Animator.StringToHash( "UI_EventLog_02_01" );
  private static readonly int LOG_2_EXIT_HASH  = Animator.StringToHash( "UI_EventLog_02_02" );
  private static readonly int LOG_3_ENTER_HASH = Animator.StringToHash( "UI_EventLog_03_01" );
  private static readonly int ONLY_TEXT_HASH   = Animator.StringToHash( "UI_EventLog_04_01" );
  private static readonly int ITEM_SHOW_HASH   = Animator.StringToHash( "UI_EventLog_04_02" );

  private enum LogIconType
  {
    Item,
    Character,
    Other
  }

  private class LogModel
  {
    private string      mText;
    private LogIconType mIconType;
    private int         mSpriteId;
    private float       mDisplayTime;

    public LogModel( string text, LogIconType icon_type, int sprite_id )
    {
      mText        = text;
      mIconType    = icon_type;
      mSpriteId    = sprite_id;
      mDisplayTime = LOG_DISPLAY_TIME;
    }

    public string      Text         { get { return mText;        } }
    public LogIconType IconType     { get { return mIconType;    } }
    public int         SpriteId     { get { return mSpriteId;    } }
    public float       DisplayTime  { get { return mDisplayTime; } }
    /// <summary>
    /// The time starts at LOG_DISPLAY_TIME (2 seconds) and counts down only while the line sits in
    /// a slot; at a 1/60 s frame time that is about 120 frames.
    /// </summary>
    public bool        CanDisplay   { get { return mDisplayTime > 0; } }

    public void ReduceDisplayTime( float delta_time )
    {
      mDisplayTime -= delta_time;
    }
  }

  [System.Serializable]
  private class LogContent
  {
    [SerializeField] Animator mAnimator;
    [SerializeField] Animator mSwitchAnimator;
    [SerializeField] Text     mTextLog;
    [SerializeField] Image    mIconItem;

    public Animator SwitchAnimator { get { return mSwitchAnimator; } }
    public Text     TextLog        { get { return mTextLog;        } }
    public Image    IconItem       { get { return mIconItem;       } }

    public bool IsPlayingAnimation
    {
      get
      {
        // An inactive or missing animator counts as not playing. Otherwise the slot is busy until
        // layer 0's current state reaches normalized time 1.
        return
          (mAnimator != null) &&
          mAnimator.gameObject.activeSelf &&
          ( mAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f );
      }
    }

    /// <summary>
    /// Nullable, so that a slot without a given clip skips Enter or Exit instead of playing a
    /// default hash.
    /// </summary>
    int? mEnterHash;
    int? mExitHash;

    public void Initialize( int enter_hash, int exit_hash )
    {
      mEnterHash = enter_hash;
      mExitHash  = exit_hash;
      if ( mAnimator != null ) { SystemUtility.Deactivate( mAnimator.gameObject ); }
    }

    public void Initialize( int enter_hash )
    {
      mEnterHash = enter_hash;
      if ( mAnimator != null ) { SystemUtility.Deactivate( mAnimator.gameObject ); }
    }

    public void Enter()
    {
      if ( ( mAnimator == null ) || !mEnterHash.HasValue ) { return; }
      SystemUtility.Activate( mAnimator.gameObject );
      // Restarts the enter clip from time 0, so a line that is shifted into a slot plays its
      // entrance again.
      mAnimator.Play( mEnterHash.Value, 0, 0 );
    }

    public void Exit()
    {
      if ( ( mAnimator == null ) || !mExitHash.HasValue )  { return; }
      mAnimator.Play( mExitHash.Value, 0, 0 );
    }

    public void Hide()
    {
      if ( mAnimator == null ) { return; }
      SystemUtility.Deactivate( mAnimator.gameObject );
    }
  }

  private const int MAX_LOG = 3;

  private static readonly float LOG_DISPLAY_TIME = 2f;

  [SerializeField] LogContent[] mLogContents = new LogContent[MAX_LOG];

  /// <summary>
  /// Index 0 holds the newest line, and a null entry marks an empty slot.
  /// </summary>
  private LogModel[] mLogs = new LogModel[MAX_LOG];


  private System.Collections.Generic.Queue<LogModel> mLogRequests = new System.Collections.Generic.Queue<LogModel>();

  private bool mIsEnableUpdate;


  //-----------
  // private：
  //-----------

  //============================================================
  // Update
  //============================================================
  void Update()
  {
    // The next request may only be taken if every non-null slot is idle. The check stops once one
    // slot is found busy.
    bool is_waiting_next_log = ( mLogRequests.Count > 0 );

    for ( int i = 0; i < MAX_LOG; i++ )
    {
      if ( mLogContents[i] == null ) { continue; }

      // 表示更新
      if( mLogs[i] != null )
      {
        mLogs[i].ReduceDisplayTime( Time.deltaTime );
        // The exit waits for a running enter animation to finish, even after the display time has
        // run out.
        if ( !mLogs[i].CanDisplay && !mLogContents[i].IsPlayingAnimation )
        {
          mLogContents[i].Exit();
          mLogs[i] = null;
        }
      }

      if ( is_waiting_next_log )
      {
        is_waiting_next_log = !mLogContents[i].IsPlayingAnimation;
      }
    }

    // リクエストを更新
    if ( is_waiting_next_log && mIsEnableUpdate ) { ProcessRequest(); }
  }

  //============================================================
  // リクエスト処理
  //============================================================
  void ProcessRequest()
  {
    // リクエストが無い場合は終了
    if ( mLogRequests.Count == 0 ) { return; }

    // 新規コンテンツをセット
    LogModel new_log = mLogRequests.Dequeue();
    // Shifts the lines down one slot, overwriting the oldest; each line carries its remaining
    // display time with it.
    for ( int i = MAX_LOG - 1; i > 0; i-- ) { mLogs [ i ] = mLogs [ i - 1 ]; }
    mLogs [ 0 ]   = new_log;

    // 表示更新処理
    for ( int i = 0; i < MAX_LOG; i++ ) { UpdateContent( i ); }
  }

  //============================================================
  // 表示更新
  //============================================================
  void UpdateContent( int index )
  {
    if ( mLogContents[index] == null || mLogs[index] == null ) { return; }

    // 再生中のログコンテンツを開始（登場）
    mLogContents[index].Enter();
    // A sprite id of -1 marks a text-only line: it plays the text-only clip and hides the icon.
    if ( mLogs[index].SpriteId != -1 )
    {
      // アニメーション
      if ( mLogContents[index].SwitchAnimator != null )
      {
        mLogContents[index].SwitchAnimator.Play( ITEM_SHOW_HASH );
      }

      // アイコンの切り替え処理
      switch ( mLogs[index].IconType )
      {
        case LogIconType.Item      : UpdateItemSprite     ( mLogContents[index].IconItem, mLogs[index].SpriteId ); break;
        case LogIconType.Character : UpdateCharacterSprite( mLogContents[index].IconItem, mLogs[index].SpriteId ); break;
        case LogIconType.Other     : UpdateOtherIconSprite(mLogContents[index].IconItem, mLogs[index].SpriteId ); break;
      }
    }
    else
    {
      if ( mLogContents[index].SwitchAnimator != null )
        { mLogContents[index].SwitchAnimator.Play( ONLY_TEXT_HASH ); }
      SystemUtility.Deactivate( mLogContents[index].IconItem );
    }

    // 表示テキストを設定
    if ( mLogContents[index].TextLog != null )
    {
      mLogContents[index].TextLog.text = mLogs[index].Text;
    }
  }

  //============================================================
  // アイテムアイコン更新
  //============================================================
  void UpdateItemSprite( Image image, int item_id )
  {
    if ( image == null ) { return; }
    ItemMasterModel model = SingletonMonoBehaviour<MasterManager>.Instance.ItemMaster.GetItem( item_id );
    if ( model == null ) { return; }
    // The sprite comes from the item's own AtlasId and Id. If the item master has no such item,
    // the icon is left unchanged.
    SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite( model.AtlasId, model.Id, ( Sprite sprite ) =>
    {
      image.sprite = sprite;
      // The icon is only activated once the sprite has loaded, in this callback.
      SystemUtility.Activate( image );
    } );
  }
  //============================================================
  // キャラクターアイコン更新
  //============================================================
  void UpdateCharacterSprite( Image image, int sprite_id )
  {
    if ( image == null ) { return; }
    SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite( Define.Sprite.CHARACTER_ATLAS_ID, sprite_id, ( Sprite sprite ) =>
    {
      image.sprite = sprite;
      SystemUtility.Activate( image );
    } );
  }
  //============================================================
  // その他アイコン更新
  //============================================================
  void UpdateOtherIconSprite( Image image, int sprite_id )
  {
    if (image == null) { return; }

    SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.COMMON_ATLAS_ID, sprite_id, (Sprite sprite) =>
    {
      image.sprite = sprite;
      SystemUtility.Activate(image);
    }
    );
  }
}
