// Stand-in for the Rewired input plug-in: DualShock4Extension, the extension of a DualShock 4 gamepad.
namespace Rewired.ControllerExtensions
{
	/// <summary>
	/// Only a connected DualShock 4 carries one; none is connected on this machine.
	/// </summary>
	public sealed class DualShock4Extension
	{
		private DualShock4Extension() { }
	}
}
