// Stand-in for the Unity engine: RuntimeAnimatorController (the states an Animator can play, from its placeholder).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// Placeholder state (JSON of a .controller asset):
	///   "mLayers": ["Base Layer", ...]   layer names by index (layer 0 is "Base Layer" when not given)
	///   "mStates": [ { "name": "Open", "layer": 0, "clip": {"asset": "<anim>"} or none,
	///                  "length": 1.0 (seconds, when there is no clip), "loop": false, "speed": 1.0,
	///                  "next": "Idle" (entered when this state, not looping, reaches its end),
	///                  "behaviours": [ { "type": "AnimatorEventSender", "fields": "{...}" } ] } ]
	/// The first state of each layer is the state its Animator starts in. "behaviours" are the
	/// StateMachineBehaviour classes on the state ("fields": their serialized fields as a JSON
	/// string); each Animator gets its own copies, as in Unity.
	public class RuntimeAnimatorController : Object
	{
		[Serializable]
		internal sealed class StatePlaceholder
		{
			public string name = "";
			public int layer;
			public AnimationClip clip;
			public float length = 1.0f;
			public bool loop;
			public float speed = 1.0f;
			public string next = "";
			public List<BehaviourPlaceholder> behaviours = new List<BehaviourPlaceholder>();
		}

		[Serializable]
		internal sealed class BehaviourPlaceholder
		{
			public string type = "";
			public string fields = "";
		}

		[SerializeField] List<string> mLayers = new List<string>();
		[SerializeField] List<StatePlaceholder> mStates = new List<StatePlaceholder>();

		internal RuntimeAnimatorController()
		{
		}

		internal List<StatePlaceholder> States
		{
			get { return mStates ?? new List<StatePlaceholder>(); }
		}

		internal int LayerCount
		{
			get
			{
				int count = Math.Max(1, mLayers == null ? 0 : mLayers.Count);
				foreach (StatePlaceholder state in States)
				{
					count = Math.Max(count, state.layer + 1);
				}
				return count;
			}
		}

		internal string LayerName(int layer)
		{
			if (mLayers != null && layer >= 0 && layer < mLayers.Count && !string.IsNullOrEmpty(mLayers[layer]))
			{
				return mLayers[layer];
			}
			return layer == 0 ? "Base Layer" : "Layer " + layer;
		}
	}
}
