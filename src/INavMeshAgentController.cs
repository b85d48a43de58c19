using System;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Moves a character over the navigation mesh: staying, wandering, following routes, turning and
/// warping.
/// </summary>
public interface INavMeshAgentController
{
	void SetNoWander(bool is_no_wander);

	/// <summary>
	/// Raised with the ids of the maps left and entered when the agent crosses a link between maps.
	/// </summary>
	event Action<int, int> OnOffMeshLinkCallback;

	bool IsEnabled();

	bool IsMove();

	float GetAgentRadius();

	void SetAgentRadius(float radius);

	void SetSpeed(float speed);

	void SetAvoidancePriority(int priority);

	void ResetAvoidancePriority();

	void SetObstacleAvoidanceType(ObstacleAvoidanceType type);

	void ResetObstacleAvoidanceType();

	void SetUpdateRotation(bool update_rotation);

	void SetEnabled(bool is_enabled);

	void ChangeStateNone();

	/// <summary>
	/// Stops where it is; Resume returns to what it was doing.
	/// </summary>
	void Stay();

	void Resume();

	/// <summary>
	/// The flag lets the warp happen even when the agent's current path is invalid.
	/// </summary>
	void Warp(Vector3 pos, bool is_ground_fit = false);

	void Move(Vector3 offset);

	void Wander(Vector3 central_position);

	void GoToDestination(Vector3[] destinations, Action arrived_callback);

	void ClearDestination();

	void LookAt(Vector3 target, Action rotated_callback = null);

	void LookAt(Vector3 target, float speed, Action rotated_callback);

	void LookAtImmediately(Vector3 target);

	Vector3 GetAvailablePosition(Vector3 pos);

	void SetAutoControlDoor(bool enabled);

	int GetAgentAreaMask();

	void SetAgentAreaMask(int area_mask);
}
