/*
 * Timeline asset that gives a decide-next behaviour the TitleTimelineController on the owner's
 * parent and a probability array. When none is serialized, it creates the array with one zero per
 * playable director.
 */
using UnityEngine;
using UnityEngine.Playables;

[System.Serializable]
public class TitlePlayableAssetDecideNext : PlayableAsset {

	[SerializeField]
	private int[] mArrayProb;

	//ビヘイビアを生成
	public override Playable CreatePlayable(PlayableGraph playable_graph, GameObject game_object) {
		var behaviour = new TitlePlayableBehaviourDecideNext();
		behaviour.Timeline = game_object.transform.parent.GetComponent<TitleTimelineController>();
		if (mArrayProb == null) {
			mArrayProb = new int[behaviour.Timeline.ListPlayableDirector.Count];
		}
		behaviour.ArrayProb = mArrayProb;
		return ScriptPlayable<TitlePlayableBehaviourDecideNext>.Create(playable_graph, behaviour);
	}
}
