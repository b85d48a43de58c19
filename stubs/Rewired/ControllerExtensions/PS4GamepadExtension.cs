// Stand-in for the Rewired input plug-in: PS4GamepadExtension, the extension of a gamepad on the PS4 platform.
namespace Rewired.Platforms.PS4
{
	/// <summary>
	/// Only a gamepad on the PS4 platform carries one; none is connected on this machine.
	/// </summary>
	public sealed class PS4GamepadExtension
	{
		private PS4GamepadExtension() { }
	}
}
