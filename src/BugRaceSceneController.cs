/*
 * Loads nothing: LoadData calls the end callback at once and returns no helper.
 */
using System;

public class BugRaceSceneController : SceneController
{
	public override IMultipleLoadHelper LoadData(Action end_callback)
	{
		end_callback();
		return null;
	}
}
