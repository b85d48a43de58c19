// Stand-in for the SpriteStudio player: Script_SpriteStudio_Root, the root of an animated sprite.
using System;
using UnityEngine;
using Library_SpriteStudio;

/// <summary>
/// Plays one of its animations at a time and calls FunctionPlayEnd when it has played to its
/// end. Nothing is drawn: an animation here is its length, a number of frames at a frame rate,
/// which the prefab lists in ListAnimation (indexed as AnimationPlay counts them).
/// </summary>
public class Script_SpriteStudio_Root : MonoBehaviour
{
	[Serializable]
	public class AnimationInformation
	{
		public string Name;
		public int FrameCount;
		public int FramePerSecond = 30;
	}

	public AnimationInformation[] ListAnimation;

	public Script_SpriteStudio_ManagerDraw InstanceManagerDraw;

	/// <summary>
	/// The object that controls this root (a Script_SpriteStudio_ControlPrefab's), if any.
	/// </summary>
	public GameObject InstanceGameObjectControl;

	/// <summary>
	/// Called with this root and its control object when an animation ends. Returning false
	/// destroys the control object (this root's object if there is none).
	/// </summary>
	[NonSerialized]
	public FunctionCallBackPlayEnd FunctionPlayEnd;

	private bool mIsPlaying;
	private double mLength;
	private double mTime;

	/// <summary>
	/// Starts the animation from its first frame, once. False if there is no such animation.
	/// </summary>
	public bool AnimationPlay(int animation_index)
	{
		if (ListAnimation == null || animation_index < 0 || animation_index >= ListAnimation.Length)
		{
			return false;
		}

		AnimationInformation animation = ListAnimation[animation_index];
		mLength = animation.FramePerSecond > 0 ? (double)animation.FrameCount / animation.FramePerSecond : 0.0;
		mTime = 0.0;
		mIsPlaying = true;
		return true;
	}

	internal override void EngineUpdate()
	{
		if (!mIsPlaying)
		{
			return;
		}

		mTime += Time.deltaTime;
		if (mTime < mLength)
		{
			return;
		}

		mIsPlaying = false;
		if (FunctionPlayEnd != null && !FunctionPlayEnd(this, InstanceGameObjectControl))
		{
			Destroy(InstanceGameObjectControl != null ? InstanceGameObjectControl : gameObject);
		}
	}
}
