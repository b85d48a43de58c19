/*
 * Plays a one-shot sound effect after a delay by running a coroutine on the SoundManager
 * singleton, so the wait runs on that object rather than on the caller.
 */
using System.Collections;
using UnityEngine;

public static class DelaySoundPlayer
{
	public static void PlayOneShotSE(int id, float delay, float volume = 1.0f)
	{
		SingletonMonoBehaviour<SoundManager>.Instance.StartCoroutine(PlayOneShotSEDelayed(id, delay, volume));
	}

	/// <summary>
	/// 遅延付きの効果音
	/// </summary>
	private static IEnumerator PlayOneShotSEDelayed(int id, float delay, float volume)
	{
		yield return new WaitForSeconds(delay);
		SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(id, volume);
	}
}
