// App-store stand-in for Steamworks.NET's SteamManager helper. It answers as a machine without a Steam client.
using UnityEngine;
using Steamworks;

/// <summary>
/// Starts the Steam API when it wakes and shuts it down when it is destroyed. No Steam client runs
/// on this machine, so Initialized is false and the game quits at its start, as SceneManager.Start
/// says. Only a test's own call to SignInForTest gives it a signed-in client.
/// </summary>
public class SteamManager : MonoBehaviour
{
	private static SteamManager sInstance;

	private bool mIsInitialized;

	public static bool Initialized
	{
		get { return sInstance != null && sInstance.mIsInitialized; }
	}

	/// <summary>
	/// Stand-in only, for tests: starts a Steam client signed in to a fresh account (no
	/// achievements) with the given game language, and initialises the API of a SteamManager that
	/// is already awake. Call it before building the scene: the managers ask in their Awake. The
	/// client lasts until the API is shut down (the SteamManager is destroyed).
	/// </summary>
	public static void SignInForTest(string game_language = "english")
	{
		SteamAPI.StartClientForTest(game_language);

		if (sInstance != null && !sInstance.mIsInitialized)
		{
			sInstance.mIsInitialized = SteamAPI.Init();
		}
	}

	private void Awake()
	{
		if (sInstance != null)
		{
			// There is one Steam API per process.
			Destroy(gameObject);
			return;
		}

		sInstance = this;
		mIsInitialized = SteamAPI.Init();
		if (!mIsInitialized)
		{
			Debug.LogWarning("SteamAPI.Init() failed: no Steam client is running and signed in.");
		}
	}

	private void OnDestroy()
	{
		if (sInstance != this)
		{
			return;
		}

		sInstance = null;
		if (mIsInitialized)
		{
			mIsInitialized = false;
			SteamAPI.Shutdown();
		}
	}
}
