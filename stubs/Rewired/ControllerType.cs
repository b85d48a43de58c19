// Stand-in for the Rewired input plug-in: ControllerType.
namespace Rewired
{
	public enum ControllerType
	{
		Keyboard = 0,
		Mouse = 1,
		Joystick = 2,
	}
}
