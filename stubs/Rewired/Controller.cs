// Stand-in for the Rewired input plug-in: Controller, the base of every input device.
namespace Rewired
{
	public abstract class Controller
	{
		private readonly string mName;
		private readonly ControllerType mType;

		internal Controller(string name, ControllerType type)
		{
			mName = name;
			mType = type;
		}

		public ControllerType type { get { return mType; } }

		internal string name { get { return mName; } }

		/// <summary>
		/// Extensions describe a gamepad's hardware (its make, its light bar…). A keyboard or a
		/// mouse has none, and no gamepad is connected on this machine.
		/// </summary>
		public T GetExtension<T>() where T : class
		{
			return null;
		}
	}
}
