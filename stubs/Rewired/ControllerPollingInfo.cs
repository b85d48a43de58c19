// Stand-in for the Rewired input plug-in: ControllerPollingInfo, the answer to polling a device.
using UnityEngine;

namespace Rewired
{
	public struct ControllerPollingInfo
	{
		private readonly bool mSuccess;
		private readonly string mControllerName;
		private readonly int mElementIdentifierId;
		private readonly string mElementIdentifierName;
		private readonly KeyCode mKeyboardKey;

		internal ControllerPollingInfo(string controller_name, int element_identifier_id, string element_identifier_name, KeyCode keyboard_key)
		{
			mSuccess = true;
			mControllerName = controller_name;
			mElementIdentifierId = element_identifier_id;
			mElementIdentifierName = element_identifier_name;
			mKeyboardKey = keyboard_key;
		}

		/// <summary>
		/// False (and every other field empty) when nothing was pressed.
		/// </summary>
		public bool success { get { return mSuccess; } }

		public string controllerName { get { return mControllerName; } }

		public int elementIdentifierId { get { return mElementIdentifierId; } }

		public string elementIdentifierName { get { return mElementIdentifierName; } }

		/// <summary>
		/// The key pressed, for a keyboard; KeyCode.None otherwise.
		/// </summary>
		public KeyCode keyboardKey { get { return mKeyboardKey; } }
	}
}
