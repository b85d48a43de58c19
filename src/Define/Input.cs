/*
 * Maps the game's input vocabulary to integers: action button numbers, their categories,
 * controller kinds, Rewired action element IDs for sticks, buttons and mouse, and tuning values
 * such as the stick maximum, walking factor and dead margin. Button and Type give other names to
 * ActionButton and ControllerType values, and ID does the same for the stick axes of
 * RewiredActionElementId. ConvertActionNameToValue turns an action name string into its
 * ActionButton number. Every member is constant or static read-only, so no state is shared and no
 * call order is needed.
 */
using UnityEngine;

namespace Define {
	public static class Input {

		#region Data Types

		/// <summary>
		/// Each action is the previous one plus one, starting from None = 0, so Menu_OpenBag is 1
		/// and Basic_Walk is 16; inserting or removing a line renumbers every action below it and
		/// Length, and any number kept elsewhere, such as one returned by ConvertActionNameToValue,
		/// would then mean a different action.
		/// </summary>
		public struct ActionButton {
			public const int None = 0;
			public const int Menu_OpenBag = None + 1;
			public const int Menu_OpenMenu = Menu_OpenBag + 1;
			public const int Menu_MoveTabLeft = Menu_OpenMenu + 1;
			public const int Menu_MoveTabRight = Menu_MoveTabLeft + 1;
			public const int Menu_MoveWindowLeft = Menu_MoveTabRight + 1;
			public const int Menu_MoveWindowRight = Menu_MoveWindowLeft + 1;
			public const int Menu_Submit = Menu_MoveWindowRight + 1;
			public const int Menu_Close = Menu_Submit + 1;
			public const int Menu_Revert = Menu_Close + 1;
			public const int Menu_Confirm = Menu_Revert + 1;
			public const int Menu_EventSkip = Menu_Confirm + 1;
			public const int Basic_UseItem = Menu_EventSkip + 1;
			public const int Basic_Harvest = Basic_UseItem + 1;
			public const int Basic_Open = Basic_Harvest + 1;
			public const int Basic_Eat = Basic_Open + 1;
			public const int Basic_Walk = Basic_Eat + 1;
			public const int Basic_ChargeCancel = Basic_Walk + 1;
			public const int Basic_ItemCancel = Basic_ChargeCancel + 1;
			public const int Basic_Siesta = Basic_ItemCancel + 1;
			public const int Bag_SelectOrPut = Basic_Siesta + 1;
			public const int Bag_SortOrDrop = Bag_SelectOrPut + 1;
			public const int Bag_Send = Bag_SortOrDrop + 1;
			public const int Bag_MoveTabLeft = Bag_Send + 1;
			public const int Bag_MoveTabRight = Bag_MoveTabLeft + 1;
			public const int Animal_UseItem = Bag_MoveTabRight + 1;
			public const int Animal_Talk = Animal_UseItem + 1;
			public const int Animal_GrabOrRideOrLiftUp = Animal_Talk + 1;
			public const int Animal_Release = Animal_GrabOrRideOrLiftUp + 1;
			public const int Animal_WhistleDog = Animal_Release + 1;
			public const int Animal_WhistleHorse = Animal_WhistleDog + 1;
			public const int Silo_PutInFeed = Animal_WhistleHorse + 1;
			public const int Silo_TakeOutFeed = Silo_PutInFeed + 1;
			public const int Silo_CheckFeed = Silo_TakeOutFeed + 1;
			public const int Furniture_Put = Silo_CheckFeed + 1;
			public const int Furniture_Remove = Furniture_Put + 1;
			public const int Furniture_Grab = Furniture_Remove + 1;
			public const int Villager_Talk = Furniture_Grab + 1;
			public const int Villager_Present = Villager_Talk + 1;
			public const int Shipping_All = Villager_Present + 1;
			public const int Shipping_OpenBox = Shipping_All + 1;
			public const int Shipping_SelectQuantity = Shipping_OpenBox + 1;
			public const int Movement_Left = Shipping_SelectQuantity + 1;
			public const int Movement_Forward = Movement_Left + 1;
			public const int Movement_Backward = Movement_Forward + 1;
			public const int Movement_Right = Movement_Backward + 1;
			public const int Movement_LookLeft = Movement_Right + 1;
			public const int Movement_LookForward = Movement_LookLeft + 1;
			public const int Movement_LookBackward = Movement_LookForward + 1;
			public const int Movement_LookRight = Movement_LookBackward + 1;
			public const int Movement_Mouse = Movement_LookRight + 1;
			public const int Camera_ZoomIn = Movement_LookRight + 1;
			public const int Camera_ZoomOut = Camera_ZoomIn + 1;
			public const int MiniGame_MouseClick = Camera_ZoomOut + 1;
			/// <summary>
			/// Length is one past MiniGame_MouseClick, 53 here, so an array of that size has an
			/// index for every action number with index 0 standing for None.
			/// </summary>
			public const int Length = MiniGame_MouseClick + 1;
		}

		/// <summary>
		/// Follows the same order as the action name prefixes, Menu through Camera, with Direction
		/// placed between Movement and Camera; the implicit values run from 0 to 11.
		/// </summary>
		public enum ActionCategoryEnum {
			None,
			Menu,
			Basic,
			Bag,
			Animal,
			Silo,
			Furniture,
			Villager,
			Shipping,
			Movement,
			Direction,
			Camera
		}

		/// <summary>
		/// Each kind is its own bit (1, 2, 4), so kinds can be combined with bitwise OR and tested
		/// with AND; JoyStick is a second name for Joystick with the same value 4.
		/// </summary>
		public enum ControllerType {
			Keyboard = 1 << 0,
			Mouse = 1 << 1,
			Joystick = 1 << 2,
			JoyStick = Joystick,
		}

		/// <summary>
		/// 入力判定に使う種類（ControllerType）
		/// </summary>
		public static class Type {
			/// <summary>
			/// These are const aliases, so comparing against KEYBOARD, MOUSE or GAMEPAD compares
			/// the same numbers as ControllerType; GAMEPAD is Joystick, value 4.
			/// </summary>
			public const ControllerType KEYBOARD = ControllerType.Keyboard;
			public const ControllerType MOUSE = ControllerType.Mouse;
			public const ControllerType GAMEPAD = ControllerType.Joystick;
		}

		/// <summary>
		/// ボタン名ごとのアクション（ActionButton）
		/// </summary>
		public struct Button {
			/// <summary>
			/// Aliases into ActionButton: SUBMIT is Menu_Submit (7), CANCEL is Menu_Close (8) and X
			/// is Basic_Harvest (13), so checking a Button value checks that action.
			/// </summary>
			public const int SUBMIT = ActionButton.Menu_Submit;
			public const int CANCEL = ActionButton.Menu_Close;
			public const int X = ActionButton.Basic_Harvest;
			public const int MOVE_LEFT = ActionButton.Movement_Left;
			public const int MOVE_UP = ActionButton.Movement_Forward;
			public const int MOVE_DOWN = ActionButton.Movement_Backward;
			public const int MOVE_RIGHT = ActionButton.Movement_Right;
			/// <summary>
			/// SEL_UP and SEL_DOWN drive the right stick's vertical axis (the wheel on a mouse).
			/// </summary>
			public const int SEL_UP = ActionButton.Camera_ZoomIn;
			public const int SEL_DOWN = ActionButton.Camera_ZoomOut;
			/// <summary>
			/// While held, the left stick input is halved (walking).
			/// </summary>
			public const int L_STICK_00 = ActionButton.Basic_Walk;
		}

		/// <summary>
		/// Rewiredのアクション・エレメントID
		/// </summary>
		public enum ID {
			/// <summary>
			/// INVALID is -1 and the four axes are 0 to 3, copied from RewiredActionElementId, so
			/// casting an ID to int gives the matching element number.
			/// </summary>
			INVALID = RewiredActionElementId.None,
			LEFT_STICK_XAXIS = RewiredActionElementId.LStickHorizontal,
			LEFT_STICK_YAXIS = RewiredActionElementId.LStickVertical,
			RIGHT_STICK_XAXIS = RewiredActionElementId.RStickHorizontal,
			RIGHT_STICK_YAXIS = RewiredActionElementId.RStickVertical,
		}

		public enum GamepadType {
			/// <summary>
			/// Unknown is 0, the value a GamepadType field holds before anything assigns it.
			/// </summary>
			Unknown = 0,
			XboxOne = 1,
			PS4 = 2,
		}

		// Rewiredで保存しているデフォルト値
		public struct RewiredActionElementId {
			/// <summary>
			/// None is -1, outside every range below; joystick elements take 0 to 29 and mouse
			/// elements 30 to 36, one contiguous run.
			/// </summary>
			public const int None = -1;
			// ジョイスティック
			public const int LStickHorizontal = 0;
			public const int LStickVertical = 1;
			public const int RStickHorizontal = 2;
			public const int RStickVertical = 3;
			public const int ZL = 4;
			public const int ZR = 5;
			public const int A = 6;
			public const int B = 7;
			public const int X = 8;
			public const int Y = 9;
			public const int L = 10;
			public const int R = 11;
			public const int Minus = 12;
			public const int Plus = 13;
			public const int StickL = 14;
			public const int StickR = 15;
			public const int Up = 16;
			public const int Right = 17;
			public const int Down = 18;
			public const int Left = 19;
			public const int StickLRight = 20;
			public const int StickLLeft = 21;
			public const int StickLUp = 22;
			public const int StickLDown = 23;
			public const int StickRRight = 24;
			public const int StickRLeft = 25;
			public const int StickRUp = 26;
			public const int StickRDown = 27;
			public const int Home = 28;
			public const int Touchpad = 29;
			// マウス
			public const int MouseLeft = 30;
			public const int MouseRight = 31;
			public const int MouseWheel = 32;
			public const int MouseWheelUp = 33;
			public const int MouseWheelDown = 34;
			public const int MouseButton3 = 35;
			public const int MouseButton4 = 36;
		}

		#endregion

		#region Static Variables

		public const float ANALOG_STICK_MAX_VALUE = 1.0f;
		public const float WALK_COFFICIENT = 0.5f;
		public static readonly float MARGIN_RATE = 0.2f;
		/// <summary>
		/// MARGIN_RATE must stay above this line, because static initializers run top to bottom
		/// and, if placed below, it would still read as 0 here; the result is 0.2 × 1.0 = 0.2.
		/// </summary>
		public static readonly float MARGIN = MARGIN_RATE * ANALOG_STICK_MAX_VALUE;
		// コントローラーのスティックボタンのID
		public static readonly int[] JOYSTICK_STICK_BUTTON_IDS = {
			RewiredActionElementId.StickLRight,
			RewiredActionElementId.StickLLeft,
			RewiredActionElementId.StickLUp,
			RewiredActionElementId.StickLDown,
			RewiredActionElementId.StickRRight,
			RewiredActionElementId.StickRLeft,
			RewiredActionElementId.StickRUp,
			RewiredActionElementId.StickRDown,
		};
		public const float MOUSE_IDLE_TIME = 1.0f;
		/// <summary>
		/// The joystick bounds are ZL (4) and Touchpad (29), so the four stick axes 0 to 3 lie
		/// outside them, while the stick direction IDs 20 to 27 listed in JOYSTICK_STICK_BUTTON_IDS
		/// lie inside; the mouse bounds that follow are 30 to 36, MouseLeft to MouseButton4.
		/// </summary>
		public const int JOYSTICK_ACTION_ELEMENT_START_ID = RewiredActionElementId.ZL;
		public const int JOYSTICK_ACTION_ELEMENT_END_ID = RewiredActionElementId.Touchpad;
		public const int MOUSE_ACTION_ELEMENT_START_ID = RewiredActionElementId.MouseLeft;
		public const int MOUSE_ACTION_ELEMENT_END_ID = RewiredActionElementId.MouseButton4;

		/// <summary>
		/// readonly fixes only the array reference, so any code can still overwrite elements of
		/// this and the arrays below at run time.
		/// </summary>
		public static readonly int[] KEYBOARD_AZERTY_LAYOUTS = new int[] { // AZERTY配置
			2060,
			1036,
			5132,
			6156,
			4108,
		};
		public static readonly int[] KEYBOARD_QWERTZ_LAYOUTS = new int[] { // QWERTZ配置
			26,
			4122,
			1029,
			1060,
			2074,
			1029,
			3079,
			1031,
			5127,
			4103,
			2055,
			1038,
		};
		/// <summary>
		/// Holds Unity KeyCode values rather than ints, so entries are matched by KeyCode equality;
		/// it groups lock, navigation, system and print keys together with Escape.
		/// </summary>
		public static readonly KeyCode[] EXCLUDE_ASSIGN_KEYS = new KeyCode[] {
			KeyCode.Pause, KeyCode.ScrollLock, KeyCode.Numlock,
			KeyCode.Escape, // エスケープ
			KeyCode.Insert, KeyCode.Delete, KeyCode.Home, KeyCode.End, KeyCode.PageUp, KeyCode.PageDown,
			KeyCode.LeftCommand, KeyCode.RightCommand,
			KeyCode.LeftApple, KeyCode.RightApple,
			KeyCode.Menu, KeyCode.Print,
		};

		#endregion

		/// <summary>
		/// Matches the exact action name and returns its ActionButton number, for example
		/// "Basic_Walk" gives 16; the match is case-sensitive because C# string switches compare
		/// ordinally.
		/// </summary>
		public static int ConvertActionNameToValue( string name ) {
			switch( name ) {
				case "Menu_OpenBag":
					return ActionButton.Menu_OpenBag;
				case "Menu_OpenMenu":
					return ActionButton.Menu_OpenMenu;
				case "Menu_MoveTabLeft":
					return ActionButton.Menu_MoveTabLeft;
				case "Menu_MoveTabRight":
					return ActionButton.Menu_MoveTabRight;
				case "Menu_MoveWindowLeft":
					return ActionButton.Menu_MoveWindowLeft;
				case "Menu_MoveWindowRight":
					return ActionButton.Menu_MoveWindowRight;
				case "Menu_Submit":
					return ActionButton.Menu_Submit;
				case "Menu_Close":
					return ActionButton.Menu_Close;
				case "Menu_Revert":
					return ActionButton.Menu_Revert;
				case "Menu_Confirm":
					return ActionButton.Menu_Confirm;
				case "Menu_EventSkip":
					return ActionButton.Menu_EventSkip;
				case "Basic_UseItem":
					return ActionButton.Basic_UseItem;
				case "Basic_Harvest":
					return ActionButton.Basic_Harvest;
				case "Basic_Open":
					return ActionButton.Basic_Open;
				case "Basic_Eat":
					return ActionButton.Basic_Eat;
				case "Basic_Walk":
					return ActionButton.Basic_Walk;
				case "Basic_ChargeCancel":
					return ActionButton.Basic_ChargeCancel;
				case "Basic_ItemCancel":
					return ActionButton.Basic_ItemCancel;
				case "Basic_Siesta":
					return ActionButton.Basic_Siesta;
				case "Bag_SelectOrPut":
					return ActionButton.Bag_SelectOrPut;
				case "Bag_SortOrDrop":
					return ActionButton.Bag_SortOrDrop;
				case "Bag_Send":
					return ActionButton.Bag_Send;
				case "Bag_MoveTabLeft":
					return ActionButton.Bag_MoveTabLeft;
				case "Bag_MoveTabRight":
					return ActionButton.Bag_MoveTabRight;
				case "Animal_UseItem":
					return ActionButton.Animal_UseItem;
				case "Animal_Talk":
					return ActionButton.Animal_Talk;
				case "Animal_GrabOrRideOrLiftUp":
					return ActionButton.Animal_GrabOrRideOrLiftUp;
				case "Animal_Release":
					return ActionButton.Animal_Release;
				case "Animal_WhistleDog":
					return ActionButton.Animal_WhistleDog;
				case "Animal_WhistleHorse":
					return ActionButton.Animal_WhistleHorse;
				case "Silo_PutInFeed":
					return ActionButton.Silo_PutInFeed;
				case "Silo_TakeOutFeed":
					return ActionButton.Silo_TakeOutFeed;
				case "Silo_CheckFeed":
					return ActionButton.Silo_CheckFeed;
				case "Furniture_Put":
					return ActionButton.Furniture_Put;
				case "Furniture_Remove":
					return ActionButton.Furniture_Remove;
				case "Furniture_Grab":
					return ActionButton.Furniture_Grab;
				case "Villager_Talk":
					return ActionButton.Villager_Talk;
				case "Villager_Present":
					return ActionButton.Villager_Present;
				case "Shipping_All":
					return ActionButton.Shipping_All;
				case "Shipping_OpenBox":
					return ActionButton.Shipping_OpenBox;
				case "Shipping_SelectQuantity":
					return ActionButton.Shipping_SelectQuantity;
				case "Movement_Left":
					return ActionButton.Movement_Left;
				case "Movement_Forward":
					return ActionButton.Movement_Forward;
				case "Movement_Backward":
					return ActionButton.Movement_Backward;
				case "Movement_Right":
					return ActionButton.Movement_Right;
				case "Movement_LookLeft":
					return ActionButton.Movement_LookLeft;
				case "Movement_LookForward":
					return ActionButton.Movement_LookForward;
				case "Movement_LookBackward":
					return ActionButton.Movement_LookBackward;
				case "Movement_LookRight":
					return ActionButton.Movement_LookRight;
				case "Camera_ZoomIn":
					return ActionButton.Camera_ZoomIn;
				case "Camera_ZoomOut":
					return ActionButton.Camera_ZoomOut;
				// Any other string, including null, empty, a differently cased name,
				// "Movement_Mouse" or "MiniGame_MouseClick", gives None (0), so callers cannot
				// tell an unknown name from None.
				default:
					return ActionButton.None;
			}
		}
	}
}
