/*
 * Maps a world point onto the UI camera's depth plane through screen space, and returns the point
 * unchanged if either camera is missing.
 */
using UnityEngine;

public static class UIUtility
{
	public static Vector3 WorldToUIPosition(Vector3 world_pos, Camera world_camera, Camera ui_camera)
	{
		if (world_camera == null || ui_camera == null)
		{
			return world_pos;
		}
		Vector3 position = world_camera.WorldToScreenPoint(world_pos);
		position.z = ui_camera.transform.position.z;
		return ui_camera.ScreenToWorldPoint(position);
	}
}
