// Stand-in for the Unity engine: UnityEngine.Assertions.Assert (a failed assertion is logged as an error, like Unity with raiseExceptions off).
namespace UnityEngine.Assertions
{
	public static class Assert
	{
		public static void IsNotNull(Object value)
		{
			if (value == null)
			{
				Debug.LogError("Assertion failure. Value was Null\nExpected: Value was not Null");
			}
		}

		public static void IsNotNull(object value)
		{
			if (value == null)
			{
				Debug.LogError("Assertion failure. Value was Null\nExpected: Value was not Null");
			}
		}
	}
}
