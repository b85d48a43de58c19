// Stand-in for the Unity engine: Animator (plays the states of its controller: Play and CrossFade set the state, its normalized time advances each frame by the clip's length, StateMachineBehaviours get enter, update and exit).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	/// Serialized state (prefab fields): mController (a RuntimeAnimatorController), mSpeed (1).
	/// On activation each layer starts in its controller's first state. A Play or CrossFade takes
	/// effect at the animator's next update (after Update), as in Unity; a state the controller
	/// does not have is still played, lasting 1 s. OnStateEnter comes on the update the state is
	/// entered, OnStateUpdate on each later one, OnStateExit when it is left (for a cross-fade,
	/// when the fade ends).
	public sealed class Animator : Behaviour
	{
		sealed class StateDef
		{
			internal string Name;
			internal int Layer;
			internal int ShortHash;
			internal int FullHash;
			internal float Length = 1.0f;
			internal bool Loop;
			internal float Speed = 1.0f;
			internal string Next = "";
			internal bool FromController;
			internal List<StateMachineBehaviour> Behaviours = new List<StateMachineBehaviour>();
		}

		sealed class Request
		{
			internal StateDef State;
			internal float StartTime;
			internal bool KeepTimeIfCurrent;
			internal bool IsCrossFade;
			internal float Duration;
			internal bool DurationFixed;
			internal float FadeStart;
		}

		sealed class Layer
		{
			internal StateDef Current;
			internal float Time;
			internal bool CurrentEntered;
			internal StateDef Next;
			internal float NextTime;
			internal bool NextEntered;
			internal float TransitionElapsed;
			internal float TransitionDuration;
			internal Request Pending;
		}

		static readonly uint[] sCrcTable = BuildCrcTable();

		[SerializeField] RuntimeAnimatorController mController;
		[SerializeField] float mSpeed = 1.0f;

		List<StateDef> mStates;
		readonly List<Layer> mLayers = new List<Layer>();

		public float speed
		{
			get { return mSpeed; }
			set { mSpeed = value; }
		}

		// Unity's hash of a state name: the CRC-32 of its UTF-8 bytes.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc = sCrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			}
			return (int)(crc ^ 0xFFFFFFFFu);
		}

		static uint[] BuildCrcTable()
		{
			uint[] table = new uint[256];
			for (uint i = 0; i < 256; i++)
			{
				uint value = i;
				for (int bit = 0; bit < 8; bit++)
				{
					value = (value & 1) != 0 ? 0xEDB88320u ^ (value >> 1) : value >> 1;
				}
				table[i] = value;
			}
			return table;
		}

		public bool HasState(int layerIndex, int stateID)
		{
			foreach (StateDef state in States())
			{
				if (state.FromController && state.Layer == layerIndex && (state.ShortHash == stateID || state.FullHash == stateID))
				{
					return true;
				}
			}
			return false;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (layerIndex < 0 || layerIndex >= mLayers.Count || mLayers[layerIndex].Current == null)
			{
				return new AnimatorStateInfo();
			}
			Layer layer = mLayers[layerIndex];
			return Info(layer.Current, layer.Time);
		}

		public bool IsInTransition(int layerIndex)
		{
			return layerIndex >= 0 && layerIndex < mLayers.Count && mLayers[layerIndex].Next != null;
		}

		public void Play(string stateName)
		{
			Play(stateName, -1, float.NegativeInfinity);
		}

		public void Play(string stateName, int layer)
		{
			Play(stateName, layer, float.NegativeInfinity);
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			Request request = NewRequest(StringToHash(stateName), stateName, layer);
			SetStart(request, normalizedTime, false);
			Queue(request);
		}

		public void Play(int stateNameHash)
		{
			Play(stateNameHash, -1, float.NegativeInfinity);
		}

		public void Play(int stateNameHash, int layer)
		{
			Play(stateNameHash, layer, float.NegativeInfinity);
		}

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			Request request = NewRequest(stateNameHash, null, layer);
			SetStart(request, normalizedTime, false);
			Queue(request);
		}

		public void PlayInFixedTime(int stateNameHash, int layer, float fixedTime)
		{
			Request request = NewRequest(stateNameHash, null, layer);
			SetStart(request, fixedTime, true);
			Queue(request);
		}

		public void CrossFade(string stateName, float normalizedTransitionDuration)
		{
			CrossFade(stateName, normalizedTransitionDuration, -1, float.NegativeInfinity);
		}

		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer)
		{
			CrossFade(stateName, normalizedTransitionDuration, layer, float.NegativeInfinity);
		}

		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
		{
			Request request = NewRequest(StringToHash(stateName), stateName, layer);
			SetStart(request, normalizedTimeOffset, false);
			SetFade(request, normalizedTransitionDuration, false);
			Queue(request);
		}

		public void CrossFade(int stateHashName, float normalizedTransitionDuration)
		{
			CrossFade(stateHashName, normalizedTransitionDuration, -1, float.NegativeInfinity);
		}

		public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer)
		{
			CrossFade(stateHashName, normalizedTransitionDuration, layer, float.NegativeInfinity);
		}

		public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset)
		{
			Request request = NewRequest(stateHashName, null, layer);
			SetStart(request, normalizedTimeOffset, false);
			SetFade(request, normalizedTransitionDuration, false);
			Queue(request);
		}

		public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration)
		{
			CrossFadeInFixedTime(stateName, fixedTransitionDuration, -1, 0.0f);
		}

		public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer)
		{
			CrossFadeInFixedTime(stateName, fixedTransitionDuration, layer, 0.0f);
		}

		public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer, float fixedTimeOffset)
		{
			Request request = NewRequest(StringToHash(stateName), stateName, layer);
			SetStart(request, fixedTimeOffset, true);
			SetFade(request, fixedTransitionDuration, true);
			Queue(request);
		}

		public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration)
		{
			CrossFadeInFixedTime(stateHashName, fixedTransitionDuration, -1, 0.0f);
		}

		public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer)
		{
			CrossFadeInFixedTime(stateHashName, fixedTransitionDuration, layer, 0.0f);
		}

		public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer, float fixedTimeOffset)
		{
			CrossFadeInFixedTime(stateHashName, fixedTransitionDuration, layer, fixedTimeOffset, 0.0f);
		}

		// normalizedTransitionTime: how far into the fade it starts (0 to 1).
		public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer, float fixedTimeOffset, float normalizedTransitionTime)
		{
			Request request = NewRequest(stateHashName, null, layer);
			SetStart(request, fixedTimeOffset, true);
			SetFade(request, fixedTransitionDuration, true);
			request.FadeStart = Mathf.Clamp01(normalizedTransitionTime);
			Queue(request);
		}

		Request NewRequest(int hash, string state_name, int layer)
		{
			Request request = new Request();
			request.State = FindOrAddState(hash, state_name, layer);
			return request;
		}

		static void SetStart(Request request, float time, bool is_fixed)
		{
			if (float.IsNegativeInfinity(time))
			{
				request.KeepTimeIfCurrent = true;
				request.StartTime = 0.0f;
				return;
			}
			request.StartTime = is_fixed ? time : time * request.State.Length;
		}

		static void SetFade(Request request, float duration, bool is_fixed)
		{
			request.IsCrossFade = duration > 0.0f;
			request.Duration = duration;
			request.DurationFixed = is_fixed;
		}

		// Unity ignores what an inactive animator is told; the request waits for the next update.
		void Queue(Request request)
		{
			if (!isActiveAndEnabled)
			{
				return;
			}
			EnsureLayers(request.State.Layer + 1);
			mLayers[request.State.Layer].Pending = request;
		}

		List<StateDef> States()
		{
			if (mStates != null)
			{
				return mStates;
			}
			mStates = new List<StateDef>();
			// With no controller, no state is known, yet a later Play or CrossFade still runs a
			// state made for it; Unity instead warns that the Animator is not playing an
			// AnimatorController and plays nothing.
			if (mController == null)
			{
				return mStates;
			}
			foreach (RuntimeAnimatorController.StatePlaceholder placeholder in mController.States)
			{
				StateDef state = new StateDef();
				state.Name = placeholder.name ?? "";
				state.Layer = Math.Max(0, placeholder.layer);
				state.ShortHash = StringToHash(state.Name);
				state.FullHash = StringToHash(mController.LayerName(state.Layer) + "." + state.Name);
				float length = placeholder.clip != null ? placeholder.clip.length : placeholder.length;
				state.Length = length > 0.0f ? length : 1.0f;
				state.Loop = placeholder.loop || (placeholder.clip != null && placeholder.clip.isLooping);
				state.Speed = placeholder.speed;
				state.Next = placeholder.next ?? "";
				state.FromController = true;
				foreach (RuntimeAnimatorController.BehaviourPlaceholder behaviour in placeholder.behaviours ?? new List<RuntimeAnimatorController.BehaviourPlaceholder>())
				{
					StateMachineBehaviour instance = CreateBehaviour(behaviour);
					if (instance != null)
					{
						state.Behaviours.Add(instance);
					}
				}
				mStates.Add(state);
			}
			return mStates;
		}

		static StateMachineBehaviour CreateBehaviour(RuntimeAnimatorController.BehaviourPlaceholder placeholder)
		{
			Type type = AssetLoader.FindType(placeholder.type ?? "");
			if (type == null || !typeof(StateMachineBehaviour).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("No StateMachineBehaviour class '" + placeholder.type + "'");
				return null;
			}
			StateMachineBehaviour behaviour = (StateMachineBehaviour)Activator.CreateInstance(type, true);
			behaviour.name = type.Name;
			if (!string.IsNullOrEmpty(placeholder.fields))
			{
				JsonUtility.FromJsonOverwrite(placeholder.fields, behaviour);
			}
			System.Reflection.MethodInfo awake = MessageCache.Find(type, "Awake", null);
			if (awake != null && awake.GetParameters().Length == 0)
			{
				EngineLoop.Call(behaviour, awake, null);
			}
			return behaviour;
		}

		// A state of the controller by hash (in the layer, or any layer for -1); else a state of
		// its own, lasting 1 s.
		StateDef FindOrAddState(int hash, string state_name, int layer)
		{
			foreach (StateDef state in States())
			{
				if ((layer < 0 || state.Layer == layer) && (state.ShortHash == hash || state.FullHash == hash))
				{
					return state;
				}
			}
			StateDef added = new StateDef();
			added.Name = state_name;
			added.Layer = Math.Max(0, layer);
			added.ShortHash = hash;
			added.FullHash = hash;
			mStates.Add(added);
			return added;
		}

		StateDef FindByName(int layer, string state_name)
		{
			int hash = StringToHash(state_name);
			foreach (StateDef state in States())
			{
				if (state.Layer == layer && (state.ShortHash == hash || state.FullHash == hash))
				{
					return state;
				}
			}
			return null;
		}

		void EnsureLayers(int count)
		{
			while (mLayers.Count < count)
			{
				mLayers.Add(new Layer());
			}
		}

		// Every layer back in its first state, nothing entered yet.
		void ResetLayers()
		{
			mLayers.Clear();
			EnsureLayers(mController == null ? 1 : mController.LayerCount);
			foreach (StateDef state in States())
			{
				if (state.FromController && mLayers[state.Layer].Current == null)
				{
					mLayers[state.Layer].Current = state;
				}
			}
		}

		AnimatorStateInfo Info(StateDef state, float time)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.mFullPathHash = state.FullHash;
			info.mShortNameHash = state.ShortHash;
			info.mLength = state.Length;
			info.mLoop = state.Loop;
			info.mNormalizedTime = time / state.Length;
			return info;
		}

		internal override void OnObjectActivated()
		{
			ResetLayers();
		}

		internal override void OnObjectDeactivated()
		{
			mLayers.Clear();
		}

		internal override void OnEnabledChanged()
		{
			if (enabled && gameObject.activeInHierarchy)
			{
				ResetLayers();
			}
			else if (!enabled)
			{
				mLayers.Clear();
			}
		}

		internal override void EngineUpdate()
		{
			float delta_time = Time.deltaTime * mSpeed;
			for (int index = 0; index < mLayers.Count; index++)
			{
				Layer layer = mLayers[index];
				List<StateDef> updated = new List<StateDef>();
				if (layer.Current != null && layer.CurrentEntered)
				{
					updated.Add(layer.Current);
				}
				if (layer.Next != null && layer.NextEntered)
				{
					updated.Add(layer.Next);
				}
				if (layer.Pending != null)
				{
					Request request = layer.Pending;
					layer.Pending = null;
					Apply(index, layer, request);
				}
				if (layer.Current == null)
				{
					continue;
				}
				layer.Time += delta_time * layer.Current.Speed;
				if (layer.Next != null)
				{
					layer.NextTime += delta_time * layer.Next.Speed;
					layer.TransitionElapsed += delta_time;
					if (layer.TransitionElapsed >= layer.TransitionDuration)
					{
						StateDef left = layer.Current;
						float left_time = layer.Time;
						bool left_entered = layer.CurrentEntered;
						layer.Current = layer.Next;
						layer.Time = layer.NextTime;
						layer.CurrentEntered = layer.NextEntered;
						layer.Next = null;
						if (left_entered)
						{
							Send(left, left_time, index, Callback.Exit);
						}
					}
				}
				else if (!layer.Current.Loop && layer.Current.Next.Length > 0 && layer.Time >= layer.Current.Length)
				{
					StateDef next = FindByName(index, layer.Current.Next);
					if (next != null)
					{
						SwitchTo(index, layer, next, layer.Time - layer.Current.Length);
					}
				}
				if (!layer.CurrentEntered)
				{
					layer.CurrentEntered = true;
					Send(layer.Current, layer.Time, index, Callback.Enter);
				}
				if (layer.Current != null && updated.Contains(layer.Current))
				{
					Send(layer.Current, layer.Time, index, Callback.Update);
				}
				if (layer.Next != null && updated.Contains(layer.Next))
				{
					Send(layer.Next, layer.NextTime, index, Callback.Update);
				}
			}
		}

		void Apply(int index, Layer layer, Request request)
		{
			StateDef target = request.State;
			if (target == layer.Current && layer.Next == null)
			{
				if (!request.KeepTimeIfCurrent)
				{
					layer.Time = request.StartTime;
				}
				return;
			}
			if (!request.IsCrossFade || layer.Current == null)
			{
				SwitchTo(index, layer, target, request.StartTime);
				return;
			}
			if (layer.Next != null)
			{
				// A new fade during a fade: the first one ends at once.
				StateDef left = layer.Current;
				float left_time = layer.Time;
				layer.Current = layer.Next;
				layer.Time = layer.NextTime;
				layer.CurrentEntered = layer.NextEntered;
				layer.Next = null;
				Send(left, left_time, index, Callback.Exit);
			}
			layer.Next = target;
			layer.NextTime = request.StartTime;
			layer.NextEntered = true;
			layer.TransitionDuration = request.DurationFixed ? request.Duration : request.Duration * layer.Current.Length;
			layer.TransitionElapsed = request.FadeStart * layer.TransitionDuration;
			Send(target, layer.NextTime, index, Callback.Enter);
		}

		// Straight to the state: it is entered, then the states it replaces are left.
		void SwitchTo(int index, Layer layer, StateDef target, float start_time)
		{
			StateDef left = layer.Current;
			float left_time = layer.Time;
			bool left_entered = layer.CurrentEntered;
			StateDef left_next = layer.Next;
			float left_next_time = layer.NextTime;
			bool left_next_entered = layer.NextEntered;
			layer.Current = target;
			layer.Time = start_time;
			layer.CurrentEntered = true;
			layer.Next = null;
			Send(target, start_time, index, Callback.Enter);
			if (left_next != null && left_next_entered)
			{
				Send(left_next, left_next_time, index, Callback.Exit);
			}
			if (left != null && left_entered && left != target)
			{
				Send(left, left_time, index, Callback.Exit);
			}
		}

		enum Callback
		{
			Enter,
			Update,
			Exit,
		}

		void Send(StateDef state, float time, int layer_index, Callback callback)
		{
			AnimatorStateInfo info = Info(state, time);
			foreach (StateMachineBehaviour behaviour in state.Behaviours)
			{
				try
				{
					if (callback == Callback.Enter)
					{
						behaviour.OnStateEnter(this, info, layer_index);
					}
					else if (callback == Callback.Update)
					{
						behaviour.OnStateUpdate(this, info, layer_index);
					}
					else
					{
						behaviour.OnStateExit(this, info, layer_index);
					}
				}
				catch (Exception exception)
				{
					EngineLoop.Report(exception);
				}
			}
		}
	}
}
