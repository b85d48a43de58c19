/*
 * Loads nothing: the completion callback runs at once and no load helper is returned.
 */
using UnityEngine;

public class LithographySceneController : SceneController {

	public override IMultipleLoadHelper LoadData (System.Action end_callback)
	{
		end_callback();
		return null;
	}
}
