using UnityEngine;

/// <summary>
/// The visible body of a character, animal or bug: its actions, eyes, nodes, held items, shadow
/// and fading.
/// </summary>
public interface IUnitController
{
	/// <summary>
	/// end_callback runs when the action has finished, start_callback when it has begun.
	/// </summary>
	void PlayAction(Define.Action.Id action_id, float transition_duration, System.Action end_callback = null, System.Action start_callback = null);

	void SuspendAcceptingActions();

	void ResumeAcceptingActions();

	void ClearEvent();

	/// <summary>
	/// The callback runs on the command signal of the playing action.
	/// </summary>
	void SetCommandCallback(System.Action callback);

	bool IsPlaying(Define.Action.Id action_id);

	void OpenEye();

	void CloseEye();

	void BlinkAutomatically();

	/// <summary>
	/// Null when the unit has no such node.
	/// </summary>
	Transform GetNode(UnitNodeHolder.TypeEnum type);

	bool HasNode(UnitNodeHolder.TypeEnum type);

	/// <summary>
	/// Keeps the object as the item's model; false when the unit already holds that item.
	/// </summary>
	bool TryAddItem(int item_id, GameObject item_object);

	bool HasItem(int item_id);

	/// <summary>
	/// Shows the item, as its sprite or its model, at the node; None keeps it where it is.
	/// </summary>
	void ActivateItem(int item_id, bool is_sprite = false, UnitNodeHolder.TypeEnum type = UnitNodeHolder.TypeEnum.None);

	void DeactivateItem(int item_id, bool is_sprite = false);

	void DeactivateItems();

	void ActivateShadow();

	void DeactivateShadow();

	void FadeOut(float fade_time);

	void FadeIn(float fade_time);

	/// <summary>
	/// False once a fade-out has begun, true once a fade-in has begun.
	/// </summary>
	bool IsEnabledRenderers();
}
