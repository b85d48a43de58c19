/*
 * Point with a single WeatherBoxCommand built from itself; EffectPosition exposes an inspector-set
 * position.
 */
using UnityEngine;

public class WeatherBoxPointController : CustomActionPointController
{
	[SerializeField]
	private Vector3 mEffectPosition;

	public Vector3 EffectPosition
	{
		get { return mEffectPosition; }
	}

	private void Awake()
	{
		mCommands = new ICommand[]
		{
			new WeatherBoxCommand(this),
		};
	}
}
