// Stand-in for the Unity engine: Cloth (the wind the code sets is kept).
namespace UnityEngine
{
	public sealed class Cloth : Component
	{
		Vector3 mExternalAcceleration;

		public Vector3 externalAcceleration
		{
			get { return mExternalAcceleration; }
			set { mExternalAcceleration = value; }
		}
	}
}
