/*
 * Shows volume rows, each with a gauge the user can step with left and right or set by clicking,
 * and moves a single cursor between the rows. Initialize reads the stored volumes from the user
 * option and converts them to integer gauge steps. It also wires each VolumeButtonController's
 * pointer events back into this class and sets the titles from the text master. Every change
 * writes the new step back to the option array as step divided by VOLUME_GAUGE_DEFAULT, so changes
 * are stored the moment they happen.
 */
using UnityEngine;
using UnityEngine.UI;

public class VolumeUIPartController : UIPartController
{
	//=================================================================================
	//	Field.
	//=================================================================================

	[SerializeField]
	private Text mTextTitle;

	[SerializeField]
	private Transform mButtonInfoRoot;

	[SerializeField]
	private VolumeButtonController[] mArrayVolumeButtonController;

	/// <summary>
	/// Single cursor created in Initialize; UpdateCursor places it under the selected row.
	/// </summary>
	private CursorUIPartController	mCursor;

	/// <summary>
	/// Selected row; it also indexes mArrayVolumeNum and the option volume array.
	/// </summary>
	private int mCursorIndex;

	/// <summary>
	/// Gauge step per row, taken as the stored volume times VOLUME_GAUGE_DEFAULT and truncated by
	/// the int cast. A stored 0.5 becomes half of VOLUME_GAUGE_DEFAULT, rounded down. The array has
	/// three entries, and the setup loop indexes it by button.
	/// </summary>
	private int[] mArrayVolumeNum;

	//=================================================================================
	//	Initialize.
	//=================================================================================

	//----------------------------------------------------
	/** 初期化. */
	public void Initialize()
	{
		foreach( VolumeButtonController controller in mArrayVolumeButtonController )
		{
			controller.Initialize();
		}

		// カーソル.
		mCursor = SingletonMonoBehaviour<UIFactory>.Instance.Create( Define.UI.PartTypeEnum.Cursor, transform ) as CursorUIPartController;

		// カーソルのインデックスを初期化.
		mCursorIndex = 0;

		// カーソル更新.
		UpdateCursor();

		// 音量の初期値を読み込む.
		mArrayVolumeNum = new int[]{
			(int)( SingletonMonoBehaviour<UserManager>.Instance.Option.ArrayVolume[0] * Define.Option.VOLUME_GAUGE_DEFAULT ),
			(int)( SingletonMonoBehaviour<UserManager>.Instance.Option.ArrayVolume[1] * Define.Option.VOLUME_GAUGE_DEFAULT ),
			(int)( SingletonMonoBehaviour<UserManager>.Instance.Option.ArrayVolume[2] * Define.Option.VOLUME_GAUGE_DEFAULT ),
		};

		// 音量の初期値を設定.
		for( int count = 0; count < mArrayVolumeButtonController.Length; count++ )
		{
			// 音量を設定.
			mArrayVolumeButtonController[count].SetVolume( mArrayVolumeNum[count] );

			// イベントを設定.
			int index = count;
			// A click on a row is handed to the InputManager's HandledMouseInput rather than to
			// this class.
			mArrayVolumeButtonController[count].OnClickEvent = SingletonMonoBehaviour<InputManager>.Instance.HandledMouseInput;
			// Hover selects the row. index is a copy made in each iteration, so each lambda keeps
			// its own row.
			mArrayVolumeButtonController[count].OnEnterEvent = () => {
				// カーソル移動ボタン音.
				if( mCursorIndex != index )
				{
					// The move sound plays only when the hover lands on a different row.
					PlayCursorSound();
				}

				mCursorIndex = index;
				UpdateCursor();
			};
			// The row's arrow buttons reuse the key handlers, which act on mCursorIndex; hover has
			// normally moved it to that row already.
			mArrayVolumeButtonController[count].OnLeftArrowClickEvent = MoveLeftAction;
			mArrayVolumeButtonController[count].OnRightArrowClickEvent = MoveRightAction;
			mArrayVolumeButtonController[count].OnGaugeClickEvent = OnGaugeClick;
		}

		// Textの取得.
		mTextTitle.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.UI.ID_1208_0000 );

		for( int count = 0; count < mArrayVolumeButtonController.Length; count++ )
		{
			// Row titles use consecutive text ids starting at ID_1208_0001, one per button.
			mArrayVolumeButtonController[ count ].SetTitle( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.UI.ID_1208_0001 + count ) );
		}
	}

	//=================================================================================
	//	Public methods.
	//=================================================================================
	//----------------------------------------------------
	/** ボタン情報ルートを取得する */
	public Transform GetButtonInfoRoot()
	{
		return mButtonInfoRoot;
	}

	//=================================================================================
	//	In override methods.
	//=================================================================================
	//----------------------------------------------------
	/** 上を押した時の処理. */
	public override void MoveUpAction()
	{
		// インデックスを減らす.
		mCursorIndex--;

		if( mCursorIndex < 0 )
		{
			// Wraps to the last row; MoveDownAction wraps the other way, to 0.
			mCursorIndex = mArrayVolumeButtonController.Length - 1;
		}

		UpdateCursor();
	}

	//----------------------------------------------------
	/** 下を押した時の処理. */
	public override void MoveDownAction()
	{
		// インデックスを増やす.
		mCursorIndex++;

		// インデックスの確認.
		if( mCursorIndex >= mArrayVolumeButtonController.Length )
		{
			mCursorIndex = 0;
		}

		UpdateCursor();
	}

	//----------------------------------------------------
	/** 左を押した時の処理. */
	public override void MoveLeftAction()
	{
		mArrayVolumeNum[mCursorIndex]--;

		if( mArrayVolumeNum[mCursorIndex] < 0 )
		{
			// Clamped at 0; the flag records that this press changed nothing.
			mArrayVolumeNum[mCursorIndex] = 0;

			// 移動SEを鳴らさない
			IsCursorLeftSeOff = true;
		}
		else
		{
			IsCursorLeftSeOff = false;
		}

		// セット.
		mArrayVolumeButtonController[mCursorIndex].SetVolume( mArrayVolumeNum[mCursorIndex] );

		// 音量をセット.
		SingletonMonoBehaviour<UserManager>.Instance.Option.ArrayVolume[mCursorIndex] = (float)mArrayVolumeNum[mCursorIndex] / (float)Define.Option.VOLUME_GAUGE_DEFAULT;
	}

	//----------------------------------------------------
	/** 右を押した時の処理. */
	public override void MoveRightAction()
	{
		mArrayVolumeNum[mCursorIndex]++;

		if( mArrayVolumeNum[mCursorIndex] > Define.Option.VOLUME_GAUGE_MAX )
		{
			// Clamped at VOLUME_GAUGE_MAX, so the option value can reach VOLUME_GAUGE_MAX /
			// VOLUME_GAUGE_DEFAULT.
			mArrayVolumeNum[mCursorIndex] = Define.Option.VOLUME_GAUGE_MAX;

			// 移動SEを鳴らさない
			IsCursorRightSeOff = true;
		}
		else
		{
			IsCursorRightSeOff = false;
		}

		// セット.
		mArrayVolumeButtonController[mCursorIndex].SetVolume( mArrayVolumeNum[mCursorIndex] );

		// 音量をセット.
		SingletonMonoBehaviour<UserManager>.Instance.Option.ArrayVolume[mCursorIndex] = (float)mArrayVolumeNum[mCursorIndex] / (float)Define.Option.VOLUME_GAUGE_DEFAULT;
	}

	//=================================================================================
	//	Private methods. 
	//=================================================================================

	//----------------------------------------------------
	/** カーソルの更新. */
	private void UpdateCursor()
	{
		// The cursor is shown only when the selected button and the cursor both exist; otherwise
		// it is hidden.
		if( mArrayVolumeButtonController != null && mArrayVolumeButtonController[mCursorIndex] != null && mCursor != null )
		{
			SystemUtility.Activate( mCursor );

			mArrayVolumeButtonController[mCursorIndex].SetCursor( mCursor.transform );
		}
		else
		{
			SystemUtility.Deactivate( mCursor );
		}
	}

	//----------------------------------------------------
	/** ゲージがクリックされた時の処理. */
	private void OnGaugeClick( int index )
	{
		// index is the gauge step that was clicked; clicking the current step changes nothing and
		// plays no sound.
		if( mArrayVolumeNum[mCursorIndex] == index )
		{
			return;
		}

		// SE判定.
		int cursorSe = (int)( mArrayVolumeNum[mCursorIndex] > index ? CursorLeftSE : CursorRightSE );

		// セット.
		mArrayVolumeNum[mCursorIndex] = index;
		// The sound was chosen before the value was overwritten: a lower clicked step plays the
		// left sound, a higher one the right sound.
		mArrayVolumeButtonController[mCursorIndex].SetVolume( mArrayVolumeNum[mCursorIndex] );

		// 音量をセット.
		SingletonMonoBehaviour<UserManager>.Instance.Option.ArrayVolume[mCursorIndex] = (float)mArrayVolumeNum[mCursorIndex] / (float)Define.Option.VOLUME_GAUGE_DEFAULT;
	
		// SE.
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE( cursorSe );
	}
}
