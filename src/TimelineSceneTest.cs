using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the Main scene on its first update.
/// </summary>
public class TimelineSceneTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// The engine's scene loader, not the game's SceneManager, which hides it by name.
		UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
	}
}
