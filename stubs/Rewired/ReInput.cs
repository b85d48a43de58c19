// Stand-in for the Rewired input plug-in: ReInput, the entry point to its players, controllers and clock.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Rewired
{
	/// <summary>
	/// The input system as the game's Rewired setup has it: one player (id 0), and the keyboard and
	/// mouse of this machine. No gamepad is connected here, so no joystick is listed and the
	/// connect and disconnect events are never raised.
	/// </summary>
	public static class ReInput
	{
		private static readonly PlayerHelper sPlayers = new PlayerHelper();
		private static readonly ControllerHelper sControllers = new ControllerHelper();
		private static readonly TimeHelper sTime = new TimeHelper();

		static ReInput()
		{
			// A fresh scene starts with a fresh input system.
			EngineLoop.EngineReset += () =>
			{
				sPlayers.Reset();
				sControllers.Reset();
			};
		}

		public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;

		public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

		public static PlayerHelper players { get { return sPlayers; } }

		public static ControllerHelper controllers { get { return sControllers; } }

		public static TimeHelper time { get { return sTime; } }

		//=========================================================================
		public sealed class PlayerHelper
		{
			private readonly Player[] mPlayers = new Player[] { new Player(0) };

			internal PlayerHelper() { }

			/// <summary>
			/// Returns null for an id the game's setup does not define.
			/// </summary>
			public Player GetPlayer(int player_id)
			{
				for (int i = 0; i < mPlayers.Length; i++)
				{
					if (mPlayers[i].id == player_id)
					{
						return mPlayers[i];
					}
				}

				Debug.LogError("Rewired: there is no player with id " + player_id + ".");
				return null;
			}

			internal void Reset()
			{
				for (int i = 0; i < mPlayers.Length; i++)
				{
					mPlayers[i].controllers.Reset();
				}
			}
		}

		//=========================================================================
		public sealed class ControllerHelper
		{
			private readonly Keyboard mKeyboard = new Keyboard();
			private readonly Mouse mMouse = new Mouse();
			private readonly IList<Controller> mControllers;

			internal ControllerHelper()
			{
				mControllers = new ReadOnlyCollection<Controller>(new Controller[] { mKeyboard, mMouse });
			}

			/// <summary>
			/// Every connected controller: the keyboard, then the mouse.
			/// </summary>
			public IList<Controller> Controllers { get { return mControllers; } }

			public int controllerCount { get { return mControllers.Count; } }

			public Keyboard Keyboard { get { return mKeyboard; } }

			internal Mouse Mouse { get { return mMouse; } }

			internal void Reset()
			{
				mMouse.Reset();
			}
		}

		//=========================================================================
		public sealed class TimeHelper
		{
			internal TimeHelper() { }

			/// <summary>
			/// The unscaled time at the start of the current frame (the engine stand-in's
			/// realtimeSinceStartup is that clock): it holds still for the whole frame, so times
			/// read in one frame compare equal.
			/// </summary>
			public float unscaledTime
			{
				get { return Time.realtimeSinceStartup; }
			}
		}
	}
}
