/*
 * A villager list menu backed by a table view. SetVillagers builds a flat row array: a villager
 * header, the villagers, a wild animal header and the wild animals, with the known entries of each
 * group first. The table view's update callback draws each row index as either a header or an NPC
 * row. Up and down input scroll the table one step through mCurrentIndex and are ignored while it
 * is still moving.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class VillagerListMenuUIPartController : MenuContentUIPartController
{
	[SerializeField]
	private UITableViewController mUITableViewController = null;

	private VillagerListItemModel[] mVillagerListItemModels;

	public override bool UseInputAssist { get { return false; } }

	public override void Initialize()
	{
		// Guards against setting up the table view twice.
		if(IsInitialized)
		{
			return;
		}

		mUITableViewController.Initialize();
		mUITableViewController.Setup(CreateItemIconCallback, UpdateItemIconCallback);

		base.Initialize();
	}

	public void SetVillagers(NpcModel[] npcs)
	{
		SetupVillagerListItemModels(npcs);
		mUITableViewController.SetData(mVillagerListItemModels.Length);

		// The table view plays the scroll sound, and the menu's own cursor sounds are switched off
		// so the sound is not doubled.
		mUITableViewController.ScrollSE = (int)mCursorUpSE;
		mIsCursorUpSeOff = true;
		mIsCursorDownSeOff = true;
	}

	public override void MoveUpAction()
	{
		ScrollBack();
	}

	public override void MoveDownAction()
	{
		ScrollFront();
	}

	private void SetupVillagerListItemModels(NpcModel[] npcs)
	{
		// Two extra rows hold the villager and wild animal headers.
		mVillagerListItemModels = new VillagerListItemModel[npcs.Length + 2];
		List<VillagerListItemModel> villagerList = new List<VillagerListItemModel>();
		List<VillagerListItemModel> wildAnimalList = new List<VillagerListItemModel>();
		int unknownVillagerNum = 0;
		int unknownWildAnimalNum = 0;

		for(int i = 0; i < npcs.Length; i++)
		{
			if(npcs[i].Master.IsWildAnimal)
			{
				VillagerListItemModel wildAnimal = new VillagerListItemModel(npcs[i]);
				if(wildAnimal.IsUnknown)
				{
					wildAnimalList.Add(wildAnimal);
				}
				else
				{
					// unknownWildAnimalNum counts entries that are not IsUnknown; inserting at
					// that count keeps known entries in input order ahead of unknown ones, e.g.
					// known A, unknown B and known C give A, C, B.
					wildAnimalList.Insert(unknownWildAnimalNum, wildAnimal);
					unknownWildAnimalNum++;
				}
			}
			else
			{
				VillagerListItemModel villager = new VillagerListItemModel(npcs[i]);
				if(villager.IsUnknown)
				{
					villagerList.Add(villager);
				}
				else
				{
					villagerList.Insert(unknownVillagerNum, villager);
					unknownVillagerNum++;
				}
			}
		}

		// Each header gets the known count and the group size; the wild animal header lands right
		// after the last villager row.
		int data_index = 0;

		//村人
		mVillagerListItemModels[data_index++] = new VillagerListItemModel(Define.Text.UI.ID_1200_0109, unknownVillagerNum, villagerList.Count);
		Array.Copy(villagerList.ToArray(), 0, mVillagerListItemModels, data_index, villagerList.Count);
		data_index += villagerList.Count;

		//野生動物
		mVillagerListItemModels[data_index++] = new VillagerListItemModel(Define.Text.UI.ID_1200_0110, unknownWildAnimalNum, wildAnimalList.Count);
		Array.Copy(wildAnimalList.ToArray(), 0, mVillagerListItemModels, data_index, wildAnimalList.Count);
	}

	private void CreateItemIconCallback(int index, GameObject obj)
	{
		var controller = obj.GetComponent<VillagerListItemController>();
		if(controller == null)
		{
			return;
		}
		
		controller.Initialize();
	}

	private void UpdateItemIconCallback(int index, GameObject obj)
	{
		var controller = obj.GetComponent<VillagerListItemController>();
		if(controller == null)
		{
			return;
		}
		
		// Header rows have no NPC set and show the header's name and counts instead.
		if(mVillagerListItemModels[index].IsSetNpc)
		{
			if(mVillagerListItemModels[index].IsUnknown)
			{
				controller.SetUnknownVillager();
			}
			else
			{
				controller.SetVillager(mVillagerListItemModels[index].Npc);
			}
		}
		else
		{
			VillagerListItemModel model = mVillagerListItemModels[index];
			controller.SetHeader(model.HeaderName, model.HeaderNum, model.HeaderMaxNum);
		}
	}




	/// <summary>
	/// Passed by ref to the table view's scroll calls, so they can change it after each step.
	/// </summary>
	private int mCurrentIndex = 0;

	private void ScrollBack()
	{
		// Input during a scroll is dropped, so the index does not run ahead of the view.
		if(mUITableViewController.IsMoving())
		{
			return;
		}

		mCurrentIndex--;

		mUITableViewController.ScrollBack(ref mCurrentIndex, true);
	}
	
	private void ScrollFront()
	{
		if(mUITableViewController.IsMoving())
		{
			return;
		}

		mCurrentIndex++;

		mUITableViewController.ScrollFront(ref mCurrentIndex);
	}
}
