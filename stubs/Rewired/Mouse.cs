// Stand-in for the Rewired input plug-in: Mouse, read from the engine's Input.
using UnityEngine;

namespace Rewired
{
	/// <summary>
	/// The game's Rewired map numbers the mouse elements 30-36 (its RewiredActionElementId list):
	/// left and right button, the wheel, the wheel turned up and down, mouse buttons 3 (middle)
	/// and 4. The game asks for them by these numbers, through its player and on the mouse itself.
	/// Buttons come from the engine's mouse buttons, the wheel from its "Mouse ScrollWheel" axis.
	/// </summary>
	public sealed class Mouse : ControllerWithAxes
	{
		private const int ELEMENT_LEFT_BUTTON = 30;
		private const int ELEMENT_RIGHT_BUTTON = 31;
		private const int ELEMENT_WHEEL = 32;
		private const int ELEMENT_WHEEL_UP = 33;
		private const int ELEMENT_WHEEL_DOWN = 34;
		private const int ELEMENT_BUTTON_3 = 35;
		private const int ELEMENT_BUTTON_4 = 36;
		private const string WHEEL_AXIS = "Mouse ScrollWheel";
		private const int BUTTON_COUNT = 4;

		// The state read at the first call in a frame, and the one read in an earlier frame
		private int mSampleFrame = -1;
		private Vector2 mPosition;
		private float mWheel;
		private float mPreviousWheel;

		internal Mouse() : base("Mouse", ControllerType.Mouse) { }

		public Vector2 screenPosition
		{
			get
			{
				Sample();
				return mPosition;
			}
		}

		public bool GetButtonDown(int element_id)
		{
			return GetElementDown(element_id);
		}

		/// <summary>
		/// Moving the mouse, holding a button or turning the wheel counts as use.
		/// </summary>
		public override float GetLastTimeActive()
		{
			Sample();
			return base.GetLastTimeActive();
		}

		internal float GetElementValue(int element_id)
		{
			Sample();
			switch (element_id)
			{
				case ELEMENT_WHEEL:
					return mWheel;
				case ELEMENT_WHEEL_UP:
					return Mathf.Max(mWheel, 0f);
				case ELEMENT_WHEEL_DOWN:
					return Mathf.Max(-mWheel, 0f);
				default:
					int button = GetUnityButton(element_id);
					return button >= 0 && Input.GetMouseButton(button) ? 1f : 0f;
			}
		}

		internal bool GetElement(int element_id)
		{
			return GetElementValue(element_id) != 0f;
		}

		internal bool GetElementDown(int element_id)
		{
			int button = GetUnityButton(element_id);
			if (button >= 0)
			{
				return Input.GetMouseButtonDown(button);
			}
			Sample();
			return IsWheelElement(element_id) && GetWheelElement(element_id, mWheel) && !GetWheelElement(element_id, mPreviousWheel);
		}

		internal bool GetElementUp(int element_id)
		{
			int button = GetUnityButton(element_id);
			if (button >= 0)
			{
				return Input.GetMouseButtonUp(button);
			}
			Sample();
			return IsWheelElement(element_id) && !GetWheelElement(element_id, mWheel) && GetWheelElement(element_id, mPreviousWheel);
		}

		/// <summary>
		/// The engine's number of the mouse button an element is, or -1 if it is no button.
		/// </summary>
		private static int GetUnityButton(int element_id)
		{
			switch (element_id)
			{
				case ELEMENT_LEFT_BUTTON:
					return 0;
				case ELEMENT_RIGHT_BUTTON:
					return 1;
				case ELEMENT_BUTTON_3:
					return 2;
				case ELEMENT_BUTTON_4:
					return 3;
				default:
					return -1;
			}
		}

		private static bool IsWheelElement(int element_id)
		{
			return element_id == ELEMENT_WHEEL || element_id == ELEMENT_WHEEL_UP || element_id == ELEMENT_WHEEL_DOWN;
		}

		private static bool GetWheelElement(int element_id, float wheel)
		{
			switch (element_id)
			{
				case ELEMENT_WHEEL_UP:
					return wheel > 0f;
				case ELEMENT_WHEEL_DOWN:
					return wheel < 0f;
				default:
					return wheel != 0f;
			}
		}

		internal void Reset()
		{
			mSampleFrame = -1;
			mPosition = Vector2.zero;
			mWheel = 0f;
			mPreviousWheel = 0f;
			MarkActive(0f);
		}

		/// <summary>
		/// Reads position and wheel once per frame, keeping the wheel of the frame read before so
		/// that a turn of the wheel is "down" in its first frame only.
		/// </summary>
		private void Sample()
		{
			int frame = Time.frameCount;
			if (frame == mSampleFrame)
			{
				return;
			}

			Vector3 position = Input.mousePosition;
			Vector2 screen_position = new Vector2(position.x, position.y);
			float wheel = Input.GetAxis(WHEEL_AXIS);

			bool is_active = (mSampleFrame >= 0 && screen_position != mPosition) || wheel != 0f;
			for (int i = 0; i < BUTTON_COUNT && !is_active; i++)
			{
				is_active = Input.GetMouseButton(i) || Input.GetMouseButtonUp(i);
			}

			mSampleFrame = frame;
			mPosition = screen_position;
			mPreviousWheel = mWheel;
			mWheel = wheel;
			if (is_active)
			{
				MarkActive(ReInput.time.unscaledTime);
			}
		}
	}
}
