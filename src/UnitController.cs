/*
 * Drives one character unit. It forwards action playback, event clearing and command callbacks to
 * an ActionController that Awake adds to this GameObject, and it repeats actions and event clears
 * on any registered child units. Blink and face controllers are optional: setters inject them, and
 * the methods that use them are skipped while they are unset. Node lookups and items go through
 * holders created in Awake, so every call that uses them needs Awake to have run first. FadeIn and
 * FadeOut collect the renderers and arm a FadeCalculator, which Update then advances each frame to
 * tint the materials; a fade that ends at zero hides the renderers, the shadow and the effect
 * signals.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitController : MonoBehaviour, IUnitController
{
	//=================================================================================
	//	Field.
	//=================================================================================
	private ActionController mActionController;

	/// <summary>
	/// Optional and null until SetBlinkController is called; while it is null, OpenEye, CloseEye
	/// and BlinkAutomatically do nothing.
	/// </summary>
	private BlinkController mBlinkController;

	/// <summary>
	/// Optional and null until SetFaceController is called; while it is null, ChangeFace does
	/// nothing.
	/// </summary>
	private FaceController	mFaceController;

	/// <summary>
	/// Built in Awake from this GameObject; it answers every node lookup, including the shadow
	/// location used by the fade helpers.
	/// </summary>
	private UnitNodeHolder mNodeHolder;

	private UnitItemHolder mItemHolder;

	/// <summary>
	/// Units that repeat PlayAction and ClearEvent calls. AddChild fills it and ClearChild empties
	/// it; duplicates are not filtered.
	/// </summary>
	private List<IUnitController> mChildren = new List<IUnitController>();

	/// <summary>
	/// Renderers of this object and all its descendants, inactive ones included, refreshed at the
	/// start of each fade. It stays null until the first fade, which keeps Fading idle.
	/// </summary>
	private Renderer[] mArrayRenderer;

	/// <summary>
	/// Target visibility of the current or last fade. It is true after Awake, becomes false as soon
	/// as FadeOut starts and true as soon as FadeIn starts, and is handed to the item holder when
	/// items are activated.
	/// </summary>
	private bool mIsEnabledRenderers;

	/// <summary>
	/// Set once a FadeIn or FadeOut has been set up, and cleared by Fading when the calculator
	/// reports the end.
	/// </summary>
	private bool mIsFading;

	/// <summary>
	/// Interpolates from a start value to a target over the fade time; Fading advances it by the
	/// frame delta.
	/// </summary>
	private FadeCalculator mFadeCalculator = new FadeCalculator();

	//=================================================================================
	//	Property.
	//=================================================================================
	public Define.Action.Id PlayedActionId { get { return mActionController.PlayedActionId; } }

	//=================================================================================
	//	IUnitController methods.
	//=================================================================================
	//----------------------------------------------------
	public void PlayAction( Define.Action.Id action_id, float transition_duration, System.Action end_callback = null, System.Action start_callback = null )
	{
		// ブレンドしてよいアクションではない場合はブレンド時間をクリアする
		if( !ActionUtility.ShouldBlend( action_id, PlayedActionId ) )
		{
			// Actions that must not blend with the currently played one switch instantly;
			// ActionUtility decides from the new id and the current id.
			transition_duration = 0.0f;
		}

		// The callbacks are attached only to this unit's own playback.
		mActionController.Play( action_id, transition_duration, end_callback, start_callback );

		for( int count = 0; count < mChildren.Count; count++ )
		{
			// Children get the same id and the possibly zeroed duration but no callbacks, so the
			// end and start callbacks fire once, from this unit only.
			mChildren[count].PlayAction( action_id, transition_duration );
		}
	}

	//----------------------------------------------------
	public void SuspendAcceptingActions()
	{
	}

	//----------------------------------------------------
	public void ResumeAcceptingActions()
	{
	}

	//----------------------------------------------------
	public void ClearEvent()
	{
		mActionController.ClearEvent();

		for( int count = 0; count < mChildren.Count; count++ )
		{
			// Clears go down the same child list that actions use.
			mChildren[count].ClearEvent();
		}
	}

	//----------------------------------------------------
	public void SetCommandCallback( System.Action callback )
	{
		mActionController.SetCommandCallback( callback );
	}

	//----------------------------------------------------
	public bool IsPlaying( Define.Action.Id action_id )
	{
		return mActionController.IsPlaying( action_id );
	}

	//----------------------------------------------------
	public void SetBlinkController( BlinkController controller )
	{
		mBlinkController = controller;
	}

	//----------------------------------------------------
	public void OpenEye()
	{
		if( mBlinkController != null )
		{
			mBlinkController.Open();
		}
	}

	//----------------------------------------------------
	public void CloseEye()
	{
		if( mBlinkController != null )
		{
			mBlinkController.Close();
		}
	}

	//----------------------------------------------------
	public void BlinkAutomatically()
	{
		if( mBlinkController != null )
		{
			mBlinkController.BlinkAutomatically();
		}
	}

	//----------------------------------------------------
	public void SetFaceController( FaceController controller )
	{
		mFaceController = controller;
	}

	//----------------------------------------------------
	public void ChangeFace( Define.Character.Face.TypeEnum type )
	{
		if( mFaceController != null )
		{
			// The face enum is passed to the FaceController as its underlying integer value.
			mFaceController.ChangeFace( (int)type );
		}
	}

	//----------------------------------------------------
	public Transform GetNode( UnitNodeHolder.TypeEnum type )
	{
		return mNodeHolder.GetNode( type );
	}

	//----------------------------------------------------
	public bool HasNode( UnitNodeHolder.TypeEnum type )
	{
		return mNodeHolder.HasNode( type );
	}

	//----------------------------------------------------
	public bool TryAddItem( int item_id, GameObject item_object )
	{
		return mItemHolder.TryAddItem( item_id, item_object );
	}

	//----------------------------------------------------
	public bool HasItem( int item_id )
	{
		return mItemHolder.HasItem( item_id );
	}

	//----------------------------------------------------
	public void ActivateItem( int item_id, bool is_sprite = false, UnitNodeHolder.TypeEnum type = UnitNodeHolder.TypeEnum.None )
	{
		// The item holder receives the unit's current renderer flag, so an item activated during
		// or after a FadeOut gets the faded-out state. The node is always looked up, including for
		// the default None type.
		mItemHolder.ActivateItem( item_id, is_sprite, IsEnabledRenderers(), GetNode( type ) );
	}

	//----------------------------------------------------
	public void DeactivateItem( int item_id, bool is_sprite = false )
	{
		mItemHolder.DeactivateItem( item_id, is_sprite );
	}

	//----------------------------------------------------
	public void DeactivateItems()
	{
		mItemHolder.DeactivateItems();
	}

	//----------------------------------------------------
	public void ActivateShadow()
	{
		// Units without a shadow node return here silently. The fade helpers call both shadow
		// methods, so this guard lets fades run on units that have no shadow.
		if( !HasNode( UnitNodeHolder.TypeEnum.Shadow_loc ) )
		{
			return;
		}

		Transform node = GetNode( UnitNodeHolder.TypeEnum.Shadow_loc );
		SystemUtility.Activate( node.gameObject );
	}

	//----------------------------------------------------
	public void DeactivateShadow()
	{
		if( !HasNode( UnitNodeHolder.TypeEnum.Shadow_loc ) )
		{
			return;
		}

		Transform node = GetNode( UnitNodeHolder.TypeEnum.Shadow_loc );
		SystemUtility.Deactivate( node.gameObject );
	}

	//----------------------------------------------------
	public void AddChild( IUnitController unit )
	{
		mChildren.Add( unit );
	}

	//----------------------------------------------------
	public void ClearChild()
	{
		mChildren.Clear();
	}

	//----------------------------------------------------
	public void ActivateUnit()
	{
		SystemUtility.Activate( gameObject );
	}

	public void DeactivateUnit()
	{
		SystemUtility.Deactivate( gameObject );
	}

	//----------------------------------------------------
	public void FadeOut( float fade_time )
	{
		// Collected again on every fade, inactive children included, so items attached since the
		// last fade are tinted too.
		mArrayRenderer = gameObject.GetComponentsInChildren<Renderer>( true );
		// With no renderers no fade starts, and both flags stay as they were.
		if( mArrayRenderer == null || mArrayRenderer.Length == 0 )
		{
			return;
		}
		// The flag changes before the fade is visible, so IsEnabledRenderers reports the target
		// state while the fade runs.
		mIsEnabledRenderers = false;

		// Renderers, the shadow and the effect signals are switched on first, so the fade is
		// visible even if an earlier FadeOut had hidden them.
		ActivateRederer();

		// The fade starts from the first renderer's current material alpha and runs to 0.
		mFadeCalculator.Setup( mArrayRenderer[0].material.color.a, 0.0f, fade_time );
		mIsFading = true;
	}

	//----------------------------------------------------
	public void FadeIn( float fade_time )
	{
		mArrayRenderer = gameObject.GetComponentsInChildren<Renderer>( true );
		if( mArrayRenderer == null || mArrayRenderer.Length == 0 )
		{
			return;
		}
		mIsEnabledRenderers = true;

		ActivateRederer();

		// The start value is read from the first renderer's material red channel, and the target
		// is 1.
		mFadeCalculator.Setup( mArrayRenderer[0].material.color.r, 1.0f, fade_time );
		mIsFading = true;
	}

	//----------------------------------------------------
	public bool IsEnabledRenderers()
	{
		return mIsEnabledRenderers;
	}

	//=================================================================================
	//	MonoBehaviour methods.
	//=================================================================================
	//----------------------------------------------------
	void Awake()
	{
		// Added here, not looked up, so each UnitController gets its own ActionController
		// component.
		mActionController = gameObject.AddComponent<ActionController>();
		mNodeHolder = new UnitNodeHolder( gameObject );
		mItemHolder = new UnitItemHolder();
		mIsEnabledRenderers = true;
		mIsFading = false;
	}

	//----------------------------------------------------
	private void Update()
	{
		Fading();
	}

	//----------------------------------------------------
	private void Fading()
	{
		// Stays idle until a fade has collected renderers and armed the calculator.
		if( mArrayRenderer == null || !mIsFading )
		{
			return;
		}

		// Interpolated value for this frame; it is used as a grey level, not as alpha.
		float time = mFadeCalculator.CalculateValue( Time.deltaTime );

		for( int count = 0; count < mArrayRenderer.Length; count++ )
		{
			// Renderers destroyed since they were collected compare equal to null in Unity and are
			// skipped.
			if( mArrayRenderer[count] == null )
			{
				continue;
			}

			// The three-argument Color constructor sets alpha to 1, so the fade moves the tint
			// between black and white rather than changing transparency. For example, a value of
			// 0.25 gives the colour (0.25, 0.25, 0.25, 1).
			mArrayRenderer[count].material.color = new Color( time, time, time );
		}
		
		if( mFadeCalculator.IsEnd() )
		{
			// Only a fade that ends exactly at 0 hides the renderers, the shadow and the effects;
			// a fade ending at 1 leaves them enabled.
			if( time == 0.0f )
			{
				DeactivateRenderer();
			}
			mIsFading = false;
		}
	}

	//----------------------------------------------------
	private void ActivateRederer()
	{
		ActivateShadow();
		// Effect signals resume together with the renderers; DeactivateRenderer suspends them
		// again.
		mActionController.ResumeSignal(Define.Signal.AnimatorSignalTypeEnum.Effect);

		if( mArrayRenderer == null )
		{
			return;
		}

		for( int count = 0; count < mArrayRenderer.Length; count++ )
		{
			if( mArrayRenderer[count] == null )
			{
				continue;
			}

			mArrayRenderer[count].enabled = true;
		}
	}

	//----------------------------------------------------
	private void DeactivateRenderer()
	{
		DeactivateShadow();
		mActionController.SuspendSignal(Define.Signal.AnimatorSignalTypeEnum.Effect);

		if( mArrayRenderer == null )
		{
			return;
		}

		for( int count = 0; count < mArrayRenderer.Length; count++ )
		{
			if( mArrayRenderer[count] == null )
			{
				continue;
			}

			mArrayRenderer[count].enabled = false;
		}
	}
}
