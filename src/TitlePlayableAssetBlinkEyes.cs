/*
 * Timeline asset whose CreatePlayable builds a blink behaviour. It resolves the exposed GameObject
 * through the graph's resolver and passes along the base and spread of the blink interval.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TitlePlayableAssetBlinkEyes : PlayableAsset {

	//瞬きを処理したいパーツ(マテリアルに処理を当てたい)
	[SerializeField] private ExposedReference<GameObject> mObject;

	//瞬き感覚(基点)
	[SerializeField] private float mIntervalBase;

	//瞬き感覚(分散値)
	[SerializeField] private float mIntervalWidth;

	public override Playable CreatePlayable(PlayableGraph playable_graph, GameObject game_object) {
		var behaviour = new TitlePlayableBehaviourBlinkEyes();

		//各変数を取得して渡す。
		behaviour.Object = mObject.Resolve(playable_graph.GetResolver());
		behaviour.IntervalBase = mIntervalBase;
		behaviour.IntervalWidth = mIntervalWidth;
		return ScriptPlayable<TitlePlayableBehaviourBlinkEyes>.Create(playable_graph, behaviour);
	}
}
