/*
 * Runs the farm's queued animal events one at a time as a per-frame state machine, in a fixed
 * order: dead animals are removed, sick animals are cured, pregnant animals give birth, and
 * hatcheries hatch their eggs. BeginCallback pauses the scheduler, reads one array per event type
 * from the animal group's ready events, creates a shared effect, and then starts the Dead list.
 * Update advances mPhase, while fade and UI callbacks set the next phase asynchronously and leave
 * the machine parked in Wait in between. Each birth runs a nested sub-machine that asks for a
 * name, shows a message, plays the effect and releases the newborn. After the hatch list, the
 * state fades in and asks to switch to Free, and EndCallback removes the effect and resumes the
 * scheduler.
 */
using System.Collections.Generic;
using UnityEngine;

public class FarmAnimalEventState : IFarmState {
	/// <summary>
	/// In Wait, Update does nothing, and a fade or UI callback sets the next phase. Begin checks
	/// whether the current list has an entry at mIndex. Message opens the talk window. Event
	/// applies the entry. Next advances the index.
	/// </summary>
	private enum Phase {
		Wait,
		Begin,
		Message,
		Event,
		BornAnimal,
		Next,
		End,
	}

	/// <summary>
	/// The birth sub-machine used while mPhase is BornAnimal. Each step that starts a fade or opens
	/// a window parks in Wait until its callback sets the following step.
	/// </summary>
	private enum BornAnimalPhase {
		Wait,
		Begin,
		InputName,
		Message,
		WaitEffect,
		MoveDefaultPosition,
		End,
	}

	private DailyScheduler mScheduler;

	private FarmCameraController mCameraController;
	private FarmPlayerController mPlayerController;
	private AnimalGroupController mAnimalGroupController;

	private System.Action<Define.Scene.Farm.StateEnum> mChangeStateCallback;

	/// <summary>
	/// The `as` casts in BeginCallback give null unless the stored array is really of this element
	/// type, and Begin treats null the same as an empty list.
	/// </summary>
	private AnimalController[] mDeadAnimals;
	private AnimalController[] mSickAnimals;
	private AnimalController[] mConfinementAnimals;
	private HatcheryController[] mHatcheries;
	/// <summary>
	/// This array is indexed with the same mIndex as mHatcheries, so a hen pairs with the hatchery
	/// at the same position.
	/// </summary>
	private AnimalController[] mStayOnEggHens;
	/// <summary>
	/// The newborn created by SetupConfinement or SetupHatchery, which the birth sub-machine names
	/// and then releases.
	/// </summary>
	private AnimalController mBornAnimalController;
	/// <summary>
	/// One effect instance serves every birth in the run; it is moved and replayed each time.
	/// </summary>
	private EffectController mEffect;
	/// <summary>
	/// The position in the current event type's array. BeginEvent resets it to 0 and Next
	/// increments it.
	/// </summary>
	private int mIndex;
	private Phase mPhase = Phase.Wait;
	private BornAnimalPhase mBornAnimalPhase = BornAnimalPhase.Wait;
	private Define.Animal.EventTypeEnum mEventType;

	public FarmAnimalEventState( DailyScheduler scheduler, FarmCameraController camera, FarmPlayerController player, AnimalGroupController animal, System.Action<Define.Scene.Farm.StateEnum> callback ) {
		mScheduler = scheduler;

		mCameraController = camera;
		mPlayerController = player;
		mAnimalGroupController = animal;

		mChangeStateCallback = callback;
	}
	
	public void BeginCallback( ICommandHolderObject collided_obj, ICommand stacked_command ) {
		// Keeps the schedule paused for the whole sequence; EndCallback resumes it.
		if( mScheduler != null ) {
			mScheduler.Pause();
		}
				
		// With nothing queued, control goes straight back to Free, and none of the arrays or the
		// effect are set up.
		if( mAnimalGroupController == null || mAnimalGroupController.ReadyAnimalEvents.Count == 0 ) {
			if( mChangeStateCallback != null ) {
				mChangeStateCallback( Define.Scene.Farm.StateEnum.Free );
			}
			return;
		}
		mDeadAnimals = SystemUtility.GetValue<Define.Animal.EventTypeEnum, MonoBehaviour[]>( mAnimalGroupController.ReadyAnimalEvents, Define.Animal.EventTypeEnum.Dead ) as AnimalController[];
		mSickAnimals = SystemUtility.GetValue<Define.Animal.EventTypeEnum, MonoBehaviour[]>( mAnimalGroupController.ReadyAnimalEvents, Define.Animal.EventTypeEnum.Sick ) as AnimalController[];
		mConfinementAnimals = SystemUtility.GetValue<Define.Animal.EventTypeEnum, MonoBehaviour[]>( mAnimalGroupController.ReadyAnimalEvents, Define.Animal.EventTypeEnum.Confinement ) as AnimalController[];
		mHatcheries = SystemUtility.GetValue<Define.Animal.EventTypeEnum, MonoBehaviour[]>( mAnimalGroupController.ReadyAnimalEvents, Define.Animal.EventTypeEnum.HatchEgg ) as HatcheryController[];
		mStayOnEggHens = SystemUtility.GetValue<Define.Animal.EventTypeEnum, MonoBehaviour[]>( mAnimalGroupController.ReadyAnimalEvents, Define.Animal.EventTypeEnum.StayOnEggHen ) as AnimalController[];

		// The machine waits here until the effect has been created, because its callback is what
		// starts the Dead list.
		mPhase = Phase.Wait;

		SingletonMonoBehaviour<EffectFactory>.Instance.Create( Define.Animal.LOVE_EFFECT_ID, ( effect )=> {
			mEffect = effect;
			// The effect is stopped at once and only played after a birth's naming message.
			mEffect.Stop();
			BeginEvent( Define.Animal.EventTypeEnum.Dead );
		} );
	}
	
	public void Update() {
		switch( mPhase ) {
		// An exhausted or null list moves on to the next type at index 0, one type per frame. For
		// example, with no dead animals and two sick ones, Dead is skipped, then Sick shows index
		// 0. HatchEgg is the last type checked, so running out of it ends the run.
		case Phase.Begin:
			switch( mEventType ) {
			case Define.Animal.EventTypeEnum.Dead:
				if( mDeadAnimals == null || mIndex >= mDeadAnimals.Length ) {
					BeginEvent( Define.Animal.EventTypeEnum.Sick );
					return;
				}
				break;
			case Define.Animal.EventTypeEnum.Sick:
				if( mSickAnimals == null || mIndex >= mSickAnimals.Length ) {
					BeginEvent( Define.Animal.EventTypeEnum.Confinement );
					return;
				}
				break;
			case Define.Animal.EventTypeEnum.Confinement:
				if( mConfinementAnimals == null || mIndex >= mConfinementAnimals.Length ) {
					BeginEvent( Define.Animal.EventTypeEnum.HatchEgg );
					return;
				}
				break;
			case Define.Animal.EventTypeEnum.HatchEgg:
				if( mHatcheries == null || mIndex >= mHatcheries.Length ) {
					mPhase = Phase.End;
					return;
				}
				break;
			}

			mPhase = Phase.Message;
			break;
		case Phase.Message:
			// When the player finishes the talk, the screen fades out, the window is popped, and
			// only then is Event set, so the event is applied behind the fade.
			TalkWindowUIController.Argument talk_argu = new TalkWindowUIController.Argument(
				null,
				GetEventDialogMessage(),
				0,
				Define.UI.Talk.WindowTypeEnum.Normal,
				Define.UI.Talk.WindowLocationTypeEnum.NormalLeft,
				null,
				()=> {
					SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
					SingletonMonoBehaviour<FadeManager>.Instance.FadeOut( 0.5f, ()=> {
						SingletonMonoBehaviour<UIManager>.Instance.Pop();
						SingletonMonoBehaviour<InputManager>.Instance.EnableInput();

						mPhase = Phase.Event;
					});
				},
				0f, false, true, 0f, -1f, false, 1f );
			// Input is blocked while the window fades in and is re-enabled when the fade
			// completes.
			SingletonMonoBehaviour<InputManager>.Instance.DisableInput();
			SingletonMonoBehaviour<UIManager>.Instance.Open( Define.UI.TypeEnum.TalkWindow, talk_argu );
			SingletonMonoBehaviour<FadeManager>.Instance.FadeIn( 0.5f, ()=> {
				SingletonMonoBehaviour<InputManager>.Instance.EnableInput();
			});
			// Waits until the talk window's completion callback sets Event.
			mPhase = Phase.Wait;
			break;
		case Phase.Event:
			switch( mEventType ) {
			case Define.Animal.EventTypeEnum.Dead:
				// Dead and sick entries finish in one frame and go to Next, while births enter the
				// sub-machine.
				mAnimalGroupController.RemoveAnimal( mDeadAnimals[ mIndex ] );
				mPhase = Phase.Next;
				break;
			case Define.Animal.EventTypeEnum.Sick:
				mSickAnimals[ mIndex ].AnimalModel.EndTakeSick();
				mPhase = Phase.Next;
				break;
			case Define.Animal.EventTypeEnum.Confinement:
				SetupConfinement( mConfinementAnimals[ mIndex ] );
				mPhase = Phase.BornAnimal;
				mBornAnimalPhase = BornAnimalPhase.Begin;
				break;
			case Define.Animal.EventTypeEnum.HatchEgg:
				SetupHatchery( mHatcheries[ mIndex ], mStayOnEggHens[ mIndex ] );
				mPhase = Phase.BornAnimal;
				mBornAnimalPhase = BornAnimalPhase.Begin;
				break;
			}
			break;
		case Phase.BornAnimal:
			BornAnimalProgress();
			break;
		case Phase.Next:
			// Advances to the next entry; Begin decides whether it exists.
			mIndex++;
			mPhase = Phase.Begin;
			break;
		case Phase.End:
			// Events leave the screen faded out, so this fades it back in before handing control
			// to Free.
			SingletonMonoBehaviour<FadeManager>.Instance.FadeIn( 0.5f, ()=> {
				if( mChangeStateCallback != null ) {
					mChangeStateCallback( Define.Scene.Farm.StateEnum.Free );
				}
			});
			mPhase = Phase.Wait;
			break;
		}
	}

	public void LateUpdate() {
	}
	
    /// <summary>
    /// Removes the shared effect, clears the player's collision detector and resumes the paused
    /// scheduler.
    /// </summary>
    public void EndCallback() {
		if( mEffect != null ) {
			mEffect.Remove();
		}
		if( mPlayerController != null ) {
			mPlayerController.CollisionDetector.Clear();
		}
		if( mScheduler != null ) {
			mScheduler.Resume();
		}
	}
	
	/// <summary>
	/// All of these input handlers are empty; progress comes only from UI and fade callbacks.
	/// </summary>
	public void InputButtonDownCallback( InputButtonModel buttons ) {
	}
	public void InputButtonCallback( InputButtonModel buttons ) {
	}
	public void InputButtonUpCallback( InputButtonModel buttons ) {
	}
	public void InputAnalogStickLCallback( Vector2 state ) {
	}
	public void InputAnalogStickLReleaseCallback() {
	}
	public void InputAnalogStickRCallback( Vector2 state ) {
	}
	public void InputAnalogStickRReleaseCallback() {
	}

	/// <summary>
	/// Starts an event type from its first entry; Update checks it on the next Begin frame.
	/// </summary>
	private void BeginEvent( Define.Animal.EventTypeEnum event_type ) {
		mPhase = Phase.Begin;
		mEventType = event_type;
		mIndex = 0;
	}

	/// <summary>
	/// Builds the message for the current entry from the text master. Every case except HatchEgg
	/// fills in the animal's nickname, and any other type returns null.
	/// </summary>
	private string GetEventDialogMessage() {
		switch( mEventType ) {
		case Define.Animal.EventTypeEnum.Dead:
			return string.Format( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Narration.ID_6000_0005 ), mDeadAnimals[ mIndex ].AnimalModel.NickName );
		case Define.Animal.EventTypeEnum.Sick:
			return string.Format( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Narration.ID_6000_0006 ), mSickAnimals[ mIndex ].AnimalModel.NickName );
		case Define.Animal.EventTypeEnum.Confinement:
			return string.Format( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Narration.ID_6000_0007 ), mConfinementAnimals[ mIndex ].AnimalModel.NickName );
		case Define.Animal.EventTypeEnum.HatchEgg:
			return SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Narration.ID_6000_0008 );
		}
		return null;
	}

	/// <summary>
	/// Called every frame while mPhase is BornAnimal. Reaching End hands control back to the outer
	/// machine through Next.
	/// </summary>
	private void BornAnimalProgress() {
		switch( mBornAnimalPhase ) {
		case BornAnimalPhase.Wait:
			break;
		case BornAnimalPhase.Begin:
			SingletonMonoBehaviour<FadeManager>.Instance.FadeIn( 0.5f, ()=> {
				mBornAnimalPhase = BornAnimalPhase.InputName;
			});
			// Waits until the fade-in finishes and the callback moves on to naming.
			mBornAnimalPhase = BornAnimalPhase.Wait;
			break;
		case BornAnimalPhase.InputName:
			TalkWindowUIController.Argument first_talk_argu = new TalkWindowUIController.Argument(
					talk_text: SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Narration.ID_6000_0009 ),
					talker_name: null, talker_likability_degree_rate: 0, window_type: Define.UI.Talk.WindowTypeEnum.Normal, location_type: Define.UI.Talk.WindowLocationTypeEnum.NormalLeft, node: null,
					completed_callback: ()=> {
						// The prompt window is popped before the keyboard opens.
						SingletonMonoBehaviour<UIManager>.Instance.Pop();
						// The name must be 1 to 8 characters and starts from the model's Name.
						// An empty name is refused with the warning text.
						SoftwareKeyboardUIController.Argument input_argu = new SoftwareKeyboardUIController.Argument(
							min:1,
							max:8,
							initial_text:mBornAnimalController.AnimalModel.Name,
							guide_text:SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Narration.ID_6000_0010 ),
							confirm_text_format:SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Narration.ID_6000_0011 ),
							is_allow_empty:false,
							empty_warning_text:SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Narration.ID_6000_0012 ),
							talker_name:null, talker_likability_degree_rate:0, talker_node:null,
							end_callback:( input_name )=> {
								// Pops the UI stack except its bottom entry, closing the keyboard.
								SingletonMonoBehaviour<UIManager>.Instance.PopExceptForBottom();
								// The entered name becomes the nickname used by the following
								// message.
								mBornAnimalController.AnimalModel.SetNickName( input_name );
								mBornAnimalPhase = BornAnimalPhase.Message;
						});
						SingletonMonoBehaviour<UIManager>.Instance.Open( Define.UI.TypeEnum.SoftwareKeyboard, input_argu );
						// Stays in Wait until the keyboard's end callback sets Message.
						mBornAnimalPhase = BornAnimalPhase.Wait;
				});
			SingletonMonoBehaviour<UIManager>.Instance.Open( Define.UI.TypeEnum.TalkWindow, first_talk_argu );
			// Waits for the prompt window's completion callback.
			mBornAnimalPhase = BornAnimalPhase.Wait;
			break;
		case BornAnimalPhase.Message:
			TalkWindowUIController.Argument second_talk_argu = new TalkWindowUIController.Argument(
					talk_text: string.Format( SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText( Define.Text.Narration.ID_6000_0013 ), mBornAnimalController.AnimalModel.NickName ),
					talker_name: null, talker_likability_degree_rate: 0, window_type: Define.UI.Talk.WindowTypeEnum.Normal, location_type: Define.UI.Talk.WindowLocationTypeEnum.NormalLeft, node: null,
					completed_callback: ()=> {
						SingletonMonoBehaviour<UIManager>.Instance.Pop();
						if( mEffect != null ) {
							// Plays the effect at the newborn's Top_Fix node. WaitEffect then
							// polls until it stops.
							mEffect.SetPosition( mBornAnimalController.UnitController.GetNode( UnitNodeHolder.TypeEnum.Top_Fix ).position );
							mEffect.Play();
						}
						mBornAnimalPhase = BornAnimalPhase.WaitEffect;
					});
			SingletonMonoBehaviour<UIManager>.Instance.Open( Define.UI.TypeEnum.TalkWindow, second_talk_argu );
			mBornAnimalPhase = BornAnimalPhase.Wait;
			break;
		case BornAnimalPhase.WaitEffect:
			// A missing effect skips the wait at once.
			if( mEffect == null || mEffect.IsAlive == false ) {
				mBornAnimalPhase = BornAnimalPhase.MoveDefaultPosition;
			}
			break;
		case BornAnimalPhase.MoveDefaultPosition:
			SingletonMonoBehaviour<FadeManager>.Instance.FadeOut( 0.5f, ()=> {
				// Behind the fade-out, the newborn is moved to its hook and its navigation is
				// re-enabled. The screen stays dark until the next message's FadeIn or End's
				// FadeIn.
				mBornAnimalController.WarpHookPosition();
				mBornAnimalController.NavMeshAgentController.SetEnabled( true );
				mBornAnimalController.NavMeshAgentController.Wander( mBornAnimalController.LocalPosition );
				mBornAnimalController.NavMeshAgentController.Stay();
				mBornAnimalPhase = BornAnimalPhase.End;
			});
			mBornAnimalPhase = BornAnimalPhase.Wait;
			break;
		case BornAnimalPhase.End:
			// The sub-phase stays at End until the next birth sets it back to Begin.
			mPhase = Phase.Next;
			break;
		}
	}

	/// <summary>
	/// Places the player 2 units along the hook's FixDirection from the mother, at ground height.
	/// For example, a hook at (3,1,5) with direction (0,0,1) puts the player at (3,0,7), facing the
	/// mother.
	/// </summary>
	public void SetupConfinement( AnimalController animal ) {
		Vector3 animal_position = animal.PregnantHook.Position;
		Vector3 animal_fix_dir = animal.PregnantHook.FixDirection;

		Vector3 position = animal_position;
		position.y = 0f;
		mPlayerController.NavMeshAgentController.Warp( position + animal_fix_dir * 2f );
		mPlayerController.transform.LookAt( animal_position );

		int born_animal_id;
		int add_affection;
		// The mother's model produces the newborn's id and the affection to give it.
		animal.AnimalModel.Confinement( out born_animal_id, out add_affection );
		// The mother's pregnant hook goes back to the holder and is cleared, her reserve hook is
		// returned, and she is moved back with navigation on.
		SingletonMonoBehaviour<FarmManager>.Instance.AnimalHookHolder.ReturnHook( animal.PregnantHook.Id );
		animal.SetPregnantHook( null );
		animal.ReturnReserveHook();
		animal.WarpHookPosition();
		animal.NavMeshAgentController.SetEnabled( true );

		// The newborn's navigation is stopped and disabled so the transform placement holds. It
		// stands at the mother's hook, facing FixDirection.
		mBornAnimalController = mAnimalGroupController.AddAnimal( born_animal_id );
		mBornAnimalController.AnimalModel.AddAffection( add_affection );
		mBornAnimalController.NavMeshAgentController.Stay();
		mBornAnimalController.NavMeshAgentController.SetEnabled( false );
		mBornAnimalController.transform.position = animal_position;
		mBornAnimalController.transform.LookAt( animal_position + animal_fix_dir );

		// Points the camera at the player's new position.
		mCameraController.SetLookAtPos( mPlayerController.LocalPosition );
	}

	/// <summary>
	/// Clears the hatchery's stay-on-egg record in the user's farm data and its egg, then creates
	/// the hatchling at the egg anchor.
	/// </summary>
	private void SetupHatchery( HatcheryController hatchery, AnimalController hen ) {
		mPlayerController.NavMeshAgentController.Warp( hatchery.PutEggPosition );
		mPlayerController.transform.LookAt( hatchery.LocalPosition );

		int egg_animal_id = SingletonMonoBehaviour<UserManager>.Instance.User.Farm.GetStayOnEggAnimalId( hatchery.Index );
		SingletonMonoBehaviour<UserManager>.Instance.User.Farm.UnSetStayOnEgg( hatchery.Index );
		hatchery.UnSetHatchEgg();
		hatchery.UpdateState();

		int born_animal_id;
		int add_affection = 0;
		// Without a hen, the id comes from the hatchery's parent animal and the affection stays 0.
		// With a hen, her model supplies both values.
		if( hen == null ) {
			born_animal_id = Define.Animal.GetBornAnimalId( hatchery.ParentAnimalId );
		} else {
			hen.AnimalModel.Confinement( out born_animal_id, out add_affection );
		}
		// The hen is released: her hook is cleared, she is moved back, and her auto movement, idle
		// action and wandering are restored.
		if( hen != null ) {
			hen.SetPregnantHook( null );
			hen.WarpHookPosition();
			hen.NavMeshAgentController.SetEnabled( true );
			hen.IsAutoMoveAction = true;
			hen.UnitController.PlayAction( Define.Action.Id.Idle, Define.Action.TRANSITION_DURATION );
			hen.NavMeshAgentController.Wander( hen.LocalPosition );
			hen.NavMeshAgentController.Stay();
		}

		mBornAnimalController = mAnimalGroupController.AddAnimal( born_animal_id );
		mBornAnimalController.AnimalModel.AddAffection( add_affection );
		Vector3 egg_position = hatchery.EggPositionAnchor.position;
		Vector3 egg_fix_dir = hatchery.EggPositionAnchor.forward;
		mBornAnimalController.NavMeshAgentController.Stay();
		mBornAnimalController.NavMeshAgentController.SetEnabled( false );
		mBornAnimalController.transform.position = egg_position;
		// The look target takes the newborn's own height, so it turns only about the vertical axis
		// toward the egg-placing spot.
		Vector3 look_pos = hatchery.PutEggPosition;
		look_pos.y = mBornAnimalController.transform.position.y;
		mBornAnimalController.transform.LookAt( look_pos );

		mCameraController.SetLookAtPos( mPlayerController.LocalPosition );
	}
}
