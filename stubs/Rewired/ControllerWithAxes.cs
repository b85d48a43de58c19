// Stand-in for the Rewired input plug-in: ControllerWithAxes, a device with axes (mouse, gamepad).
namespace Rewired
{
	public abstract class ControllerWithAxes : Controller
	{
		private float mLastTimeActive;

		internal ControllerWithAxes(string name, ControllerType type) : base(name, type) { }

		/// <summary>
		/// The ReInput.time.unscaledTime of the last frame the device was used; 0 if never.
		/// </summary>
		public virtual float GetLastTimeActive()
		{
			return mLastTimeActive;
		}

		internal void MarkActive(float time)
		{
			mLastTimeActive = time;
		}
	}
}
