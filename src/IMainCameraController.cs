using UnityEngine;

/// <summary>
/// The main camera of a scene, as seen by cameras that follow it, such as the shadow camera.
/// </summary>
public interface IMainCameraController
{
	/// <summary>
	/// The point the camera looks at.
	/// </summary>
	Vector3 LookAtPos { get; }

	/// <summary>
	/// Height of the look-at offset above the followed point.
	/// </summary>
	float LookAtOffsetHeight { get; }
}
