// Stand-in for the Unity engine: UnityEngine.SceneManagement.SceneManager. The game lives in one engine scene; the stand-in has no scene files to load.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// There are no engine scenes to load here: the request is logged and the scene stays.
		public static void LoadScene(string sceneName)
		{
			Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: the engine stand-in has no scene files.");
		}
	}
}
