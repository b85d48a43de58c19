/*
 * Goal state whose callbacks are empty, so a finished enemy stops acting.
 */
using UnityEngine;

public class BugRaceEnemyGoalState : IBugRaceEnemyState {

	public BugRaceEnemyGoalState(){}
	public void BeginCallback() { }
	public void Update() { }
	public void EndCallback() { }

}
