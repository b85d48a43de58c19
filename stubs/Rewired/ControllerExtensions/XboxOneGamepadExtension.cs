// Stand-in for the Rewired input plug-in: XboxOneGamepadExtension, the extension of a gamepad on the Xbox One platform.
namespace Rewired.Platforms.XboxOne
{
	/// <summary>
	/// Only a gamepad on the Xbox One platform carries one; none is connected on this machine.
	/// </summary>
	public sealed class XboxOneGamepadExtension
	{
		private XboxOneGamepadExtension() { }
	}
}
