/*
 * Plays one conversation response tree. Read takes a ResponseModel and starts its camera zoom, UI,
 * sound, voice and either a log line or a speaker's action, talk window and effect. It then waits
 * until three flags are all true: UI closed, action finished and talking finished. Each completion
 * callback sets its flag and calls MoveNext once CanMoveNext holds. MoveNext then ends the tree
 * and raises CompletedCallback, reads the single next response, or opens a choices window whose
 * selection reads the chosen branch. Every callback returns early while mResponse is null, which
 * lets TerminateProcess cut a reply off.
 */
using System;
using UnityEngine;

/// <summary>
/// 応答読み込み用クラス.
/// </summary>
public class ResponseReader
{
	//=========================================================================
	#region 変数
	// プレイヤーのコントローラ
	private FarmPlayerController mPlayerController;
	// カメラのコントローラ
	private FarmCameraController mCameraController;
	// NPCのコントローラ
	private NpcGroupController mNpcGroupController;
	// 会話ウィンドウのコントローラ
	private TalkWindowUIController mTalkWindowUIController;
	// 畑用ヘッダーのコントローラ
	private FarmTopUIController mFarmTopUIController;
	// レスポンス
	private ResponseModel mResponse;
	// 応答中のユニット
	private IUnitController mUnitController;
	// UIが閉じたかどうか
	private bool mIsClosedUI;
	// アクションが終了したかどうか
	private bool mIsFinishedAction;
	// 会話が終了したかどうか
	private bool mIsFinishedTalking;
	// アイテム追加時のコールバック
	private Action mAddedItemCallback;
	// 次へ移動する時のコールバック
	private Action mMovingNextCallback;
	#endregion

	#region プロパティ
	// 移動できるかどうか
	private bool CanMoveNext
	{
		// Read sets all three flags to true and lowers only those for parts the response has, so a
		// response with no UI, action or text can move on at once.
		get{ return mIsClosedUI && mIsFinishedAction && mIsFinishedTalking; }
	}
    #endregion

    #region イベントハンドラ
    // 会話終了時のコールバック
    public event Action CompletedCallback;
	// 選択肢選択時のコールバック
	public event Action SelectChoiceCallback;
	#endregion

	#region 公開メソッド
	// コンストラクタ .
	public ResponseReader( FarmPlayerController player, FarmCameraController camera, NpcGroupController npc = null )
	{
		mPlayerController = player;
		mCameraController = camera;
		mNpcGroupController = npc;

		// The FarmTop controller is fetched once here. If that UI is not open at construction, log
		// lines are never added.
		mFarmTopUIController = SingletonMonoBehaviour<UIManager>.Instance.GetUIController(Define.UI.TypeEnum.FarmTop) as FarmTopUIController;
	}

	// 読み込み
	public void Read( ResponseModel response )
	{
		// mTalkWindowUIController is not reset here, so a window left open by the previous
		// response is closed before the next talk window opens.
		mResponse = response;
		mUnitController = null;
		mIsClosedUI = true;
		mIsFinishedAction = true;
		mIsFinishedTalking = true;

		// 会話データが無い場合は終了
		if( mResponse == null )
		{
			// A null response, including a null next response in a chain, ends the tree at once
			// with CompletedCallback.
			if( CompletedCallback != null )
			{
				CompletedCallback();
			}
			return;
		}

		if(mResponse.CameraState != ResponseModel.CameraStateEnum.None)
		{
			// カメラのズームを変更
			ZoomCamera();
		}

		// コマンドにUIがあったら開く
		if( mResponse.UIType != Define.UI.TypeEnum.None )
		{
			// The UI flag stays false until the opened UI is destroyed and DestroyedUICallback
			// runs.
			mIsClosedUI = false;
			UIController uiController = SingletonMonoBehaviour<UIManager>.Instance.Open( mResponse.UIType, mResponse.UIArgument );
			uiController.DestroyedCallback += DestroyedUICallback;
		}

		// SEを鳴らす
		if( mResponse.PlaySeId != -1 )
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE( mResponse.PlaySeId );
		}

		// ボイスを鳴らす
		if( mResponse.VoiceId != -1 )
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlayVoice( mResponse.VoiceId );
		}
		// With CharacterId -1 no unit responds: the text goes only to the log, no talk window
		// opens, and only an opened UI can hold up moving on.
		if( mResponse.CharacterId == -1 )
		{
			// ログリクエストする
			if( mFarmTopUIController != null )
			{
                // The icon log is used when CharacterLogIconId is set, and otherwise the item log
                // with ItemId.
                if (mResponse.CharacterLogIconId != -1)
                {
                    mFarmTopUIController.AddCharacterLogRequest(mResponse.Text, mResponse.CharacterLogIconId);
                }
                else
                {
					mFarmTopUIController.AddLogRequest(mResponse.Text, mResponse.ItemId);
                }
            }

			// 移動できる場合は移動
			if( CanMoveNext )
			{
				MoveNext();
			}
		}
		else if( mResponse.CharacterId == 100 )
		{
			// CharacterId 100 uses the player's own unit and navigation agent as the speaker.
			Respond( mPlayerController.UnitController, mPlayerController.NavMeshAgentController );
		}
		else
		{
			// Any other id is looked up among the NPCs. If it is missing, the action, text and
			// effect are skipped.
			ICommandHolderObject npc = mNpcGroupController.GetNpc( mResponse.CharacterId );
			if( npc == null )
			{
				// 移動できる場合は移動
				if( CanMoveNext )
				{
					MoveNext();
				}
				// If a UI is still open, nothing moves on here, and DestroyedUICallback later
				// calls MoveNext.
				return;
			}

			Respond( npc.UnitController, npc.NavMeshAgentController );
		}
	}

	// 会話ウィンドウが開いているか
	public bool IsTalkWindowOpened()
	{
		if( mTalkWindowUIController == null )
		{
			return false;
		}
		else
		{
			return mTalkWindowUIController.IsOpened;
		}
	}

	// 決定ボタンが押された
	public void CallTalkWindowInputButtonDownCallback( InputButtonModel button )
	{
		if( mTalkWindowUIController == null )
		{
			return;
		}

		mTalkWindowUIController.InputButtonDownCallback( button );
	}

	// 強制終了
	public void TerminateProcess()
	{
		if( mUnitController != null )
		{
			mUnitController.DeactivateItems();
			mUnitController.PlayAction( Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION );
		}

		// UIを強制的に解除
		while( !SingletonMonoBehaviour<UIManager>.Instance.CanInput() )
		{
			// EnableInput is called as many times as needed until the UI manager reports that
			// input is possible again.
			SingletonMonoBehaviour<UIManager>.Instance.EnableInput();
		}

		// Clearing mResponse and the stored callbacks makes every pending callback return early or
		// do nothing, so late callbacks from an interrupted reply cannot advance it.
		mResponse = null;
		mAddedItemCallback = null;
		mMovingNextCallback = null;
		mUnitController = null;
		// The flags go back to the same all-true state that Read starts from.
		mIsClosedUI = true;
		mIsFinishedAction = true;
		mIsFinishedTalking = true;

		//全て消去(終了時にButtonSelectを開いたままにしておくため、Bottomは消去しない)
		SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
	}

	#endregion

	#region 非公開メソッド
	// 応答する
	private void Respond( IUnitController unit, INavMeshAgentController navmesh_agent )
	{
		if( mResponse == null )
		{
			return;
		}

		// Stored so that the later callbacks for item, action and moving on act on this unit.
		mUnitController = unit;

		// アクションが有る場合はアクションを再生
		if( mResponse.Action != null )
		{
			// When CanSkipAction is true, the action does not hold up moving on, and otherwise the
			// reply waits for FinishedActionCallback.
			mIsFinishedAction = mResponse.CanSkipAction;
			PlayAction( navmesh_agent );
		}

		// テキストがある場合は会話ウィンドウを開く
		if( !string.IsNullOrEmpty( mResponse.Text ) )
		{
			mIsFinishedTalking = false;
			// The talk window is anchored at the speaker's Top_Fix node.
			OpenTalkWindowUI( mUnitController.GetNode( UnitNodeHolder.TypeEnum.Top_Fix ) );
		}

		// エフェクトがある場合はエフェクトを再生
		if( mResponse.UnitEffect != null )
		{
			PlayEffect();
		}

		// 移動できる場合は移動
		if( CanMoveNext )
		{
			// Reached with all flags true only when nothing has to be waited for, for example a
			// speaker with no action and no text.
			MoveNext();
		}
	}
	/// <summary>
	/// カメラのズームを変更します
	/// </summary>
	private void ZoomCamera()
	{
		if(mResponse == null)
		{
			return;
		}

		switch(mResponse.CameraState)
		{
		case ResponseModel.CameraStateEnum.ZoomIn:
			mCameraController.ZoomInForcibly();
			break;
		case ResponseModel.CameraStateEnum.ZoomOut:
			mCameraController.ZoomOutForcibly();
			break;
		}
	}

	// UIが破棄された際のコールバック
	private void DestroyedUICallback()
	{
		if( mResponse == null )
		{
			return;
		}

		mIsClosedUI = true;

		// 移動できる場合は移動
		if( CanMoveNext )
		{
			MoveNext();
		}
	}

	// 会話ウィンドウUIを開く
	private void OpenTalkWindowUI( Transform node )
	{
		if( mResponse == null )
		{
			return;
		}

		int likabilityDegreeRate = 0;
		// The player speaks with a likability rate of 0, and only NPC speakers read it from user
		// data.
		if( mResponse.CharacterId != 100 )
		{
			likabilityDegreeRate = SingletonMonoBehaviour<UserManager>.Instance.User.GetNpc( mResponse.CharacterId ).LikabilityDegreeRate;
		}

		// Scale is 1 up to an orthographic size of 5 and drops by 0.04 for each unit above. For
		// example, size 10 gives 1 − 0.04 × 5 = 0.8.
		float basicScale = mCameraController.OrthographicSize <= 5f ? 1f : 1f - 0.04f * ( mCameraController.OrthographicSize - 5f );

		TalkWindowUIController.Argument argument = new TalkWindowUIController.Argument(
			mResponse.TalkerName,
			mResponse.Text,
			likabilityDegreeRate,
			mResponse.TalkWindowType,
			mResponse.TalkWindowLocationType,
			node,
			FinishedTalkingCallback,
			is_show_choice_immidiately:mResponse.IsShowChoiceImmidiately,
			window_scale:basicScale);

		Action openWindow = () =>
		{
			mTalkWindowUIController = SingletonMonoBehaviour<UIManager>.Instance.Open( Define.UI.TypeEnum.TalkWindow, argument ) as TalkWindowUIController;
		};

		// 閉じてから開く
		if( mTalkWindowUIController != null )
		{
			// The UI stack above the bottom is popped first, and the new window opens in the pop's
			// completion callback.
			SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom( openWindow );
		}
		else
		{
			openWindow();
		}
	}

	// 会話終了時のコールバック
	private void FinishedTalkingCallback()
	{
		if( mResponse == null )
		{
			return;
		}

		mIsFinishedTalking = true;

		if( CanMoveNext )
		{
			MoveNext();
		}
	}

	// アクションを再生する
	private void PlayAction( INavMeshAgentController navmesh_agent )
	{
		if( mResponse == null )
		{
			return;
		}

		// Stored so that MoveNext clears the unit's event when the reply moves on.
		mMovingNextCallback = () =>
		{
			mUnitController.ClearEvent();
		};

		// 方向が指定されている場合は方向を向く
		if( mResponse.Action.Direction != Vector3.zero )
		{
			navmesh_agent.LookAtImmediately( mResponse.Action.Direction );
		}

		// 常に現在持っているアイテムは非表示にする
		mUnitController.DeactivateItems();

		// アイテムが有る場合はアイテムを追加
		if( mResponse.Action.ItemId != -1 )
		{
			// The load callback goes through this field, so MoveNext and TerminateProcess can null
			// it and a late load does not show the item after the reply has moved on.
			mAddedItemCallback = () =>
			{
				mUnitController.ActivateItem( mResponse.Action.ItemId, mResponse.Action.ShouldShowItemSprite, mResponse.Action.NodeType );
			};

			// The item is also activated right after this request, whether or not a load was
			// needed.
			SingletonMonoBehaviour<UnitFactory>.Instance.AddItem( mResponse.Action.ItemId, mResponse.Action.NodeType, mUnitController, () =>
			{
				if( mAddedItemCallback != null )
				{
					mAddedItemCallback();
				}
			}, false );
		}

		// 新しいアイテムを表示する
		mUnitController.ActivateItem( mResponse.Action.ItemId, mResponse.Action.ShouldShowItemSprite, mResponse.Action.NodeType );

		// アクションを再生する
		mUnitController.PlayAction( mResponse.Action.Id, mResponse.Action.TransitionDuration, FinishedActionCallback );
	}

	// アクション終了時のコールバック
	private void FinishedActionCallback()
	{
		if( mResponse == null )
		{
			return;
		}

		mIsFinishedAction = true;

		if( CanMoveNext )
		{
			MoveNext();
		}
	}

	// エフェクトを再生する
	private void PlayEffect()
	{
		if( mResponse == null )
		{
			return;
		}

		// The node is read before the asynchronous create, and the effect is placed at that node's
		// position only if both the effect and the node exist.
		Transform node = mUnitController.GetNode( mResponse.UnitEffect.Node );
		SingletonMonoBehaviour<EffectFactory>.Instance.Create( mResponse.UnitEffect.EffectId, effect =>
		{
			if( effect == null || node == null )
			{
				return;
			}

			effect.SetPosition( node.position );
			effect.Play();
		} );
	}

	// 次へ移動
	private void MoveNext()
	{
		if( mResponse == null )
		{
			return;
		}

		// Any pending item activation is dropped before moving on.
		mAddedItemCallback = null;

		// モーション終了時に末尾リクエストを掛ける
		if( mMovingNextCallback != null )
		{
			// Run once and cleared, so the unit's event is cleared only once per reply.
			mMovingNextCallback();
			mMovingNextCallback = null;
		}

		// 次の応答が無い場合
		if( mResponse.NextResponseCount == 0 )
		{
			// Nulled before popping so the next Read opens a fresh talk window without popping
			// again.
			mTalkWindowUIController = null;
			SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom( () =>
			{
				// Finish and CompletedCallback run only after the pop finishes, so listeners see
				// the UI already closed.
				mResponse.Finish();
				if( CompletedCallback != null )
				{
					CompletedCallback();
				}
			} );
		}
		// 次の応答が1つだけの場合
		else if( mResponse.NextResponseCount == 1 )
		{
			mTalkWindowUIController = null;
			SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom( () =>
			{
				mResponse.Finish();
				Read( mResponse.NextResponses[0] );
			} );
		}
		// 次の応答が複数ある場合
		else
		{
			// Here the talk window stays open and referenced, because the choices window is placed
			// relative to it.
			OpenChoicesWindowUI();
		}
	}

	// 選択肢ウィンドウUIを開く
	private void OpenChoicesWindowUI()
	{
		if( mResponse == null )
		{
			return;
		}

		// The choices window is offset from the talk window's local position by half its width to
		// the right and half its height down. For example, size 400 × 200 at (0, 0) gives (200,
		// −100).
		Vector3 position = mTalkWindowUIController.LocalPosition;
		Vector2 size = mTalkWindowUIController.Size;
		position.x += size.x / 2f;
		position.y -= size.y / 2f;

		// Choice texts keep the order of NextResponses, so the selected index points straight at
		// its branch.
		string[] choices = new string[mResponse.NextResponseCount];
		for( int i = 0; i < choices.Length; i++ )
		{
			choices[i] = mResponse.NextResponses[i].ChoiceText;
		}

		ChoicesWindowUIController.Argument argument = new ChoicesWindowUIController.Argument( choices, SelectedChoiceCallback, choices.Length - 1, position, mResponse.InitialChoiceIndex );
		SingletonMonoBehaviour<UIManager>.Instance.Open( Define.UI.TypeEnum.ChoicesWindow, argument );
	}

	// 選択肢を選択した際のコールバック
	private void SelectedChoiceCallback( int index )
	{
		if( mResponse == null )
		{
			return;
		}

		if( SelectChoiceCallback != null )
		{
			// Listeners are told before any UI is popped.
			SelectChoiceCallback();
		}

		Action nextUIAction = () =>
		{
			mResponse.Finish();
			// Reading the chosen branch is deferred until the pop finishes.
			Read( mResponse.NextResponses[index] );
		};

		// 塗り潰しが必要だった場合はそれを外すために使います
		if(mResponse.NextResponses[index].NextResponseCount > 1)
		{
			// A plain Pop is used only when the chosen branch itself leads to another set of
			// choices.
			SingletonMonoBehaviour<UIManager>.Instance.Pop(nextUIAction);
		}
		else
		{
			SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom(nextUIAction);
		}

	}
	#endregion
}
