/*
 * Timeline asset that builds a repeat behaviour with the PlayableDirector on the owner GameObject
 * and the serialized minimum and maximum repeat counts.
 */
using UnityEngine;
using UnityEngine.Playables;

[System.Serializable]
public class TitlePlayableAssetRepeat : PlayableAsset {
	
	[SerializeField]
	private int mRepeatCountMin;

	[SerializeField]
	private int mRepeatCountMax;

	// ビヘイビアを生成
	public override Playable CreatePlayable(PlayableGraph playable_graph, GameObject game_object) {
		var behaviour = new TitlePlayableBehaviourRepeat();
		behaviour.PlayableDirector = game_object.GetComponent<PlayableDirector>();
		behaviour.RepeatCountMin = mRepeatCountMin;
		behaviour.RepeatCountMax = mRepeatCountMax;
		return ScriptPlayable<TitlePlayableBehaviourRepeat>.Create(playable_graph, behaviour);
	}
}
