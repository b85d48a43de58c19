/*
 * Timeline asset that builds a footstep-signal behaviour, passing it the animator GameObject
 * resolved through the graph's resolver and the animator state name set in the inspector.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TitlePlayableAssetFootStepSignal : PlayableAsset {

	//「足音」のシグナルを発信するアニメーター
	[SerializeField]
	private ExposedReference<GameObject> mAnimatorObject;

	//アニメーターの状態名
	[SerializeField]
	private string mAnimatorStateName;

	//ビヘイビアを生成
	public override Playable CreatePlayable(PlayableGraph playable_graph, GameObject game_object) {
		var behaviour = new TitlePlayableBehaviourFootStepSignal();


		behaviour.AnimatorObject = mAnimatorObject.Resolve(playable_graph.GetResolver());
		behaviour.AnimatorStateName = mAnimatorStateName;
		return ScriptPlayable<TitlePlayableBehaviourFootStepSignal>.Create(playable_graph, behaviour);
	}
}
