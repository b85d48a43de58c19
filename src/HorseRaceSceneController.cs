/*
 * Finishes loading at once: LoadData calls end_callback immediately and returns no helper.
 */
using UnityEngine;
using System;

public class HorseRaceSceneController : SceneController
{
	public override IMultipleLoadHelper LoadData( Action end_callback )
	{
		end_callback();

		return null;
	}
}
