// Stand-in for the Unity engine: immediate-mode GUI (GUI.Label and GUIStyle); nothing is drawn.
using System;

namespace UnityEngine
{
	[Serializable]
	public class GUIStyle
	{
	}

	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style)
		{
		}
	}
}
