/*
 * A villager list button showing an NPC's sprite and name; it forwards pointer events to the
 * optional OnClickAction and OnEnterAction.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class VillagerListButtonUIPartController : UIPartController, IPointerDownHandler, IPointerEnterHandler
{
	[SerializeField]
	private Image mImage = null;

	[SerializeField]
	private Text mText = null;

	public Action OnClickAction
	{
		get; set;
	}

	public Action OnEnterAction
	{
		get; set;
	}

	public void Initialize(NpcModel npc)
	{
		SingletonMonoBehaviour<AtlasFactory>.Instance.LoadSprite(Define.Sprite.CHARACTER_ATLAS_ID, npc.Master.SpriteId, ((Sprite sprite) =>
		{
			mImage.sprite = sprite;
		}));

		mText.text = SingletonMonoBehaviour<MasterManager>.Instance.TextMaster.GetText(npc.Master.NameId);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Only the left button clicks, and it marks the mouse input as handled with InputManager
		// before the action runs.
		if (eventData.button != PointerEventData.InputButton.Left)
		{
			return;
		}

		SingletonMonoBehaviour<InputManager>.Instance.HandledMouseInput();

		if (OnClickAction != null)
		{
			OnClickAction();
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		// An enter event is ignored unless InputManager reports that the mouse moved, so a still
		// pointer does not trigger OnEnterAction.
		if (!SingletonMonoBehaviour<InputManager>.Instance.IsMouseMoved)
		{
			return;
		}

		if (OnEnterAction != null)
		{
			OnEnterAction();
		}
	}
}
