// Stand-in for the Rewired input plug-in: Keyboard, read from the engine's Input.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public sealed class Keyboard : Controller
	{
		private static KeyCode[] sKeys;

		internal Keyboard() : base("Keyboard", ControllerType.Keyboard) { }

		public bool GetKey(KeyCode key)
		{
			return Input.GetKey(key);
		}

		public bool GetKeyDown(KeyCode key)
		{
			return Input.GetKeyDown(key);
		}

		public bool GetKeyUp(KeyCode key)
		{
			return Input.GetKeyUp(key);
		}

		/// <summary>
		/// Either key of the pair counts (left or right).
		/// </summary>
		public bool GetModifierKey(ModifierKey modifier_key)
		{
			switch (modifier_key)
			{
				case ModifierKey.Alt:
					return Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
				default:
					return false;
			}
		}

		/// <summary>
		/// The first keyboard key (in KeyCode order) that went down this frame.
		/// </summary>
		public ControllerPollingInfo PollForFirstElementDown()
		{
			KeyCode[] keys = GetKeys();
			for (int i = 0; i < keys.Length; i++)
			{
				if (Input.GetKeyDown(keys[i]))
				{
					return new ControllerPollingInfo(name, (int)keys[i], keys[i].ToString(), keys[i]);
				}
			}

			return default(ControllerPollingInfo);
		}

		/// <summary>
		/// The keyboard's keys: every KeyCode but None and the mouse and joystick buttons, each value
		/// once (KeyCode has aliases).
		/// </summary>
		private static KeyCode[] GetKeys()
		{
			if (sKeys == null)
			{
				List<KeyCode> keys = new List<KeyCode>();
				foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
				{
					string key_name = key.ToString();
					if (key == KeyCode.None || key_name.StartsWith("Mouse", StringComparison.Ordinal) || key_name.StartsWith("Joystick", StringComparison.Ordinal))
					{
						continue;
					}
					if (!keys.Contains(key))
					{
						keys.Add(key);
					}
				}
				sKeys = keys.ToArray();
			}
			return sKeys;
		}
	}
}
