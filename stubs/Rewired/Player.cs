// Stand-in for the Rewired input plug-in: Player, a player's actions and assigned controllers.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Rewired
{
	/// <summary>
	/// Actions are asked by the ids of the game's Rewired map, which names the gamepad and mouse
	/// elements themselves (ids 0-29 gamepad, 30-36 mouse; see Mouse). An action reads its element
	/// on the player's mouse; no gamepad is connected here, so the gamepad ids read as released.
	/// The keyboard has no actions in that map: the game reads its keys straight from the keyboard
	/// through its own key settings (OptionModel.KeySettings).
	/// </summary>
	public sealed class Player
	{
		private readonly int mId;
		private readonly ControllerHelper mControllers;

		internal Player(int id)
		{
			mId = id;
			mControllers = new ControllerHelper();
		}

		internal int id { get { return mId; } }

		public ControllerHelper controllers { get { return mControllers; } }

		public bool GetButton(int action_id)
		{
			Mouse mouse = mControllers.AssignedMouse;
			return mouse != null && mouse.GetElement(action_id);
		}

		public bool GetButtonDown(int action_id)
		{
			Mouse mouse = mControllers.AssignedMouse;
			return mouse != null && mouse.GetElementDown(action_id);
		}

		public bool GetButtonUp(int action_id)
		{
			Mouse mouse = mControllers.AssignedMouse;
			return mouse != null && mouse.GetElementUp(action_id);
		}

		public float GetAxis(int action_id)
		{
			Mouse mouse = mControllers.AssignedMouse;
			return mouse != null ? mouse.GetElementValue(action_id) : 0f;
		}

		//=========================================================================
		public sealed class ControllerHelper
		{
			private readonly List<Controller> mAssigned = new List<Controller>();
			private readonly List<Joystick> mJoysticks = new List<Joystick>();
			private readonly IList<Joystick> mJoysticksView;

			internal ControllerHelper()
			{
				mJoysticksView = new ReadOnlyCollection<Joystick>(mJoysticks);
			}

			public Keyboard Keyboard { get { return ReInput.controllers.Keyboard; } }

			public Mouse Mouse { get { return ReInput.controllers.Mouse; } }

			public IList<Joystick> Joysticks { get { return mJoysticksView; } }

			public int joystickCount { get { return mJoysticks.Count; } }

			internal Mouse AssignedMouse
			{
				get { return mAssigned.Contains(Mouse) ? Mouse : null; }
			}

			/// <summary>
			/// The game has one player, so there is no other player to take the controller from.
			/// </summary>
			public void AddController(Controller controller, bool remove_from_other_players)
			{
				if (controller == null || mAssigned.Contains(controller))
				{
					return;
				}

				mAssigned.Add(controller);
				Joystick joystick = controller as Joystick;
				if (joystick != null)
				{
					mJoysticks.Add(joystick);
				}
			}

			public void RemoveController(Controller controller)
			{
				mAssigned.Remove(controller);
				Joystick joystick = controller as Joystick;
				if (joystick != null)
				{
					mJoysticks.Remove(joystick);
				}
			}

			internal void Reset()
			{
				mAssigned.Clear();
				mJoysticks.Clear();
			}
		}
	}
}
