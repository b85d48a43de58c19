// Stand-in for the Unity engine: Input (keyboard, mouse buttons, axes), driven by tests through the stand-in-only Press/Release/Set members.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		// A key is held from its down frame until its up frame; both are the frame after the call.
		struct KeyState
		{
			public int DownFrame;
			public int UpFrame;
		}

		static readonly Dictionary<KeyCode, KeyState> sKeys = new Dictionary<KeyCode, KeyState>();
		static readonly Dictionary<string, float> sAxes = new Dictionary<string, float>();
		static Vector3 sMousePosition = Vector3.zero;

		static Input()
		{
			EngineLoop.EngineReset += ResetState;
		}

		public static Vector3 mousePosition
		{
			get { return sMousePosition; }
		}

		public static bool GetKey(KeyCode key)
		{
			KeyState state;
			if (!sKeys.TryGetValue(key, out state))
			{
				return false;
			}
			int frame = Time.frameCount;
			return frame >= state.DownFrame && (state.UpFrame < state.DownFrame || frame < state.UpFrame);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			KeyState state;
			return sKeys.TryGetValue(key, out state) && state.DownFrame == Time.frameCount;
		}

		public static bool GetKeyUp(KeyCode key)
		{
			KeyState state;
			return sKeys.TryGetValue(key, out state) && state.UpFrame > state.DownFrame && state.UpFrame == Time.frameCount;
		}

		public static bool GetMouseButton(int button)
		{
			return GetKey(MouseKey(button));
		}

		public static bool GetMouseButtonDown(int button)
		{
			return GetKeyDown(MouseKey(button));
		}

		public static bool GetMouseButtonUp(int button)
		{
			return GetKeyUp(MouseKey(button));
		}

		public static float GetAxis(string axisName)
		{
			float value;
			// An axis that was never set gives 0 here, unlike Unity, which throws
			// ArgumentException for an axis not set up in the input settings; the value comes back
			// exactly as set, without Unity's smoothing of keyboard axes.
			return sAxes.TryGetValue(axisName, out value) ? value : 0.0f;
		}

		// ---- stand-in only: what a test presses reaches the game on the next frame ----

		public static void PressKey(KeyCode key)
		{
			if (GetKey(key) || IsPressPending(key))
			{
				return;
			}
			KeyState state;
			sKeys.TryGetValue(key, out state);
			state.DownFrame = NextFrame();
			sKeys[key] = state;
		}

		public static void ReleaseKey(KeyCode key)
		{
			KeyState state;
			if (!sKeys.TryGetValue(key, out state) || state.UpFrame > state.DownFrame)
			{
				return;
			}
			state.UpFrame = System.Math.Max(NextFrame(), state.DownFrame + 1);
			sKeys[key] = state;
		}

		public static void SetAxis(string name, float value)
		{
			sAxes[name] = value;
		}

		public static void SetMousePosition(Vector3 position)
		{
			sMousePosition = position;
		}

		public static void PressMouseButton(int button)
		{
			PressKey(MouseKey(button));
		}

		public static void ReleaseMouseButton(int button)
		{
			ReleaseKey(MouseKey(button));
		}

		// Called by EngineLoop.Reset.
		internal static void ResetState()
		{
			sKeys.Clear();
			sAxes.Clear();
			sMousePosition = Vector3.zero;
		}

		static bool IsPressPending(KeyCode key)
		{
			KeyState state;
			return sKeys.TryGetValue(key, out state) && state.DownFrame > Time.frameCount;
		}

		static int NextFrame()
		{
			return Time.frameCount + 1;
		}

		static KeyCode MouseKey(int button)
		{
			return KeyCode.Mouse0 + button;
		}
	}
}
