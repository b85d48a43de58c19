/*
 * Timeline asset whose CreatePlayable resolves the exposed GameObject through the graph's resolver
 * and hands it to a new close-eyes behaviour wrapped in a ScriptPlayable.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TitlePlayableAssetCloseEyes : PlayableAsset {

	//閉じる目
	[SerializeField] private ExposedReference<GameObject> mObject;

	public override Playable CreatePlayable(PlayableGraph playable_graph, GameObject game_object) {
		var behaviour = new TitlePlayableBehaviourCloseEyes();
		behaviour.Object = mObject.Resolve(playable_graph.GetResolver());
		return ScriptPlayable<TitlePlayableBehaviourCloseEyes>.Create(playable_graph, behaviour);
	}
}
