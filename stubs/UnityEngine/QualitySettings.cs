// Stand-in for the Unity engine: QualitySettings (values kept as set).
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }
		public static int vSyncCount { get; set; }
		public static int masterTextureLimit { get; set; }
	}
}
