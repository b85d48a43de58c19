// Stand-in for the Rewired input plug-in: Joystick, a gamepad.
namespace Rewired
{
	/// <summary>
	/// No gamepad is connected on this machine, so no Joystick is ever made: a player's joystick
	/// list stays empty.
	/// </summary>
	public sealed class Joystick : ControllerWithAxes
	{
		private Joystick() : base("Joystick", ControllerType.Joystick) { }
	}
}
