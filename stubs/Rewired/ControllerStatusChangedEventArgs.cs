// Stand-in for the Rewired input plug-in: ControllerStatusChangedEventArgs, sent when a device connects or disconnects.
namespace Rewired
{
	public sealed class ControllerStatusChangedEventArgs
	{
		private readonly Controller mController;

		internal ControllerStatusChangedEventArgs(Controller controller)
		{
			mController = controller;
		}

		public Controller controller { get { return mController; } }

		public ControllerType controllerType { get { return mController.type; } }
	}
}
