/*
 * Drives one placed piece of furniture. Initialize records sizes, takes the mesh root and uses
 * mesh depth to decide between a 3D model and a billboard with numbered rotation nodes. SetRotate
 * moves the furniture from its chip corner and turns the mesh or swaps the visible node.
 * SetCollider adds a box collider and a carving nav obstacle sized from the master footprint.
 * SetCollider reads the rotation and billboard flag, so it matches them only when called after
 * Initialize and SetRotate. Gimmick and jukebox effects share one mEffectController.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class FurnitureController : MonoBehaviour, ICommandHolderObject
{
	private int mFurnitureId;

	private int mFloorChipId;

	/// <summary>
	/// Number of distinct rotations: the default count for 3D models, or the count of consecutive
	/// numbered nodes for billboards. A value of 0 disables wrapping and node switching.
	/// </summary>
	private int mRotateCount;

	/// <summary>
	/// Current rotation index; an odd value means a quarter turn, which swaps the footprint's X and
	/// Z sizes.
	/// </summary>
	private int mRotateNum;

	private bool mIsBillboard;

	private float mChipSize;

	/// <summary>
	/// Scale applied to the box collider; SetCollider divides it back out for the nav obstacle.
	/// </summary>
	private float mBoxColliderRate;

	private Transform mMeshRoot;

	private Animation mAnimation;

	private BoxCollider mBoxCollider;

	/// <summary>
	/// Shared by gimmick and jukebox effects; StopJukebox destroys whatever this holds.
	/// </summary>
	private EffectController mEffectController;

	private ICommand[] mCommands;

	private static readonly string PUT_ANIM_CLIP_NAME = "furniture_puton_00";

	private static readonly float ADJUSTMENT_GATE_COLLISION_SIZE = 0.95f;

	public int Id
	{
		get
		{
			return this.mFurnitureId;
		}
	}

	public Define.Object.TypeEnum Type
	{
		get
		{
			return Define.Object.TypeEnum.Furniture;
		}
	}

	public Vector3 LocalPosition
	{
		get
		{
			return base.transform.localPosition;
		}
	}

	public ICommand[] Commands
	{
		get
		{
			return this.mCommands;
		}
	}

	public IUnitController UnitController
	{
		get
		{
			return null;
		}
	}

	public INavMeshAgentController NavMeshAgentController
	{
		get
		{
			return null;
		}
	}

	public int FloorChipId
	{
		get
		{
			return this.mFloorChipId;
		}
		set
		{
			this.mFloorChipId = value;
		}
	}

	public bool IsBillboard
	{
		get
		{
			return this.mIsBillboard;
		}
	}

	public Transform MeshRoot
	{
		get
		{
			return this.mMeshRoot;
		}
	}

	public void Initialize(int furniture_id, float chip_size, float box_collider_rate)
	{
		this.mFurnitureId = furniture_id;
		this.mChipSize = chip_size;
		// A rate of 0 is taken as 1, so the 1 / rate in SetCollider stays finite.
		this.mBoxColliderRate = ((box_collider_rate != 0f) ? box_collider_rate : 1f);
		this.mAnimation = base.gameObject.GetComponentInChildren<Animation>();
		this.mAnimation.AddClip(SingletonMonoBehaviour<FurnitureFactory>.Instance.LoadFurniturePutAnimClip(), FurnitureController.PUT_ANIM_CLIP_NAME);
		// The first child is the mesh root; without one, node setup and the gate component are
		// skipped.
		if (base.transform.childCount > 0)
		{
			this.mMeshRoot = base.transform.GetChild(0);
		}
		if (this.mMeshRoot == null)
		{
			return;
		}
		this.SetupNodeData();
		FurnitureMasterModel furniture = SingletonMonoBehaviour<MasterManager>.Instance.FurnitureMaster.GetFurniture(this.mFurnitureId);
		if (furniture.Type == 9)
		{
			// The gate component is looked up later by SetupGate and PlayGate.
			base.gameObject.AddComponent<FurnitureGateController>();
		}
	}

	public void SetupCondition(FurnitureModel furniture_model)
	{
		this.SetupGimmick(furniture_model);
		this.SetupGate(furniture_model);
	}

	public void SetCommand(ICommand[] command)
	{
		this.mCommands = command;
	}

	public void SetCollider()
	{
		FurnitureMasterModel furniture = SingletonMonoBehaviour<MasterManager>.Instance.FurnitureMaster.GetFurniture(this.mFurnitureId);
		this.mBoxCollider = base.gameObject.AddComponent<BoxCollider>();
		// Even rotation indexes keep the master X by Z footprint; odd ones swap it.
		if (this.mRotateNum % 2 == 0)
		{
			this.SetColliderSize(furniture.SizeX, furniture.SizeZ);
		}
		else
		{
			this.SetColliderSize(furniture.SizeZ, furniture.SizeX);
		}
		// Type 9 gets one obstacle per mesh, type 10 gets two end-chip obstacles, and type 12 gets
		// only the Road tag with no obstacle. Every other type gets one obstacle matching the
		// collider.
		if (furniture.Type == 9)
		{
			this.SetupGateNavMeshObstacle();
		}
		else if (furniture.Type == 10)
		{
			this.SetupArchNavMeshObstacle(furniture.SizeZ);
		}
		else if (furniture.Type == 12)
		{
			base.gameObject.tag = "Road";
		}
		else
		{
			NavMeshObstacle navMeshObstacle = base.gameObject.AddComponent<NavMeshObstacle>();
			if (FurnitureUtility.IsOutdoorFurniture(furniture.Id))
			{
				// Dividing by the rate restores the unscaled footprint. For example, chip size 1,
				// a 2 by 1 footprint and rate 0.8 give a collider of 1.6, 0.8, 0.8 and an obstacle
				// of 2, 1, 1. The margin is then subtracted for outdoor furniture and added for
				// everything else.
				navMeshObstacle.size = this.mBoxCollider.size * (1f / this.mBoxColliderRate) - Vector3.one * Define.Furniture.NAV_OBSTACLE_MARGIN;
			}
			else
			{
				navMeshObstacle.size = this.mBoxCollider.size * (1f / this.mBoxColliderRate) + Vector3.one * Define.Furniture.NAV_OBSTACLE_MARGIN;
			}
			navMeshObstacle.center = this.mBoxCollider.center;
			navMeshObstacle.carving = true;
		}
	}

	public void PlayPutAnim()
	{
		if (this.mAnimation == null)
		{
			return;
		}
		this.mAnimation.Play(FurnitureController.PUT_ANIM_CLIP_NAME);
	}

	public void SetRotate(int rot_num)
	{
		this.mRotateNum = rot_num;
		// An index at or past the rotation count wraps; for example, with 4 rotations, 5 becomes
		// 1.
		if (this.mRotateCount > 0 && this.mRotateNum + 1 > this.mRotateCount)
		{
			this.mRotateNum %= this.mRotateCount;
		}
		if (this.IsConnector())
		{
			this.mRotateNum = 0;
			// Connectors never rotate. The shift is added to the current position, so it assumes
			// localPosition is still the chip corner.
			base.transform.localPosition += (Vector3.right + Vector3.forward) * 0.5f * this.mChipSize + FurnitureUtility.GetOffset(this.mChipSize);
		}
		else if (!this.IsBillboard)
		{
			FurnitureMasterModel furniture = SingletonMonoBehaviour<MasterManager>.Instance.FurnitureMaster.GetFurniture(this.mFurnitureId);
			float offsetX;
			float offsetZ;
			if (this.mRotateNum % 2 == 0)
			{
				// Half the footprint in chips: a size of 3 gives 1 + 0.5 = 1.5 and a size of 2
				// gives 1, which moves the root to the footprint centre.
				offsetX = (float)(furniture.SizeX / 2) + (float)(furniture.SizeX % 2) * 0.5f;
				offsetZ = (float)(furniture.SizeZ / 2) + (float)(furniture.SizeZ % 2) * 0.5f;
			}
			else
			{
				offsetX = (float)(furniture.SizeZ / 2) + (float)(furniture.SizeZ % 2) * 0.5f;
				offsetZ = (float)(furniture.SizeX / 2) + (float)(furniture.SizeX % 2) * 0.5f;
			}
			base.transform.localPosition += (Vector3.right * offsetX + Vector3.forward * offsetZ) * this.mChipSize + FurnitureUtility.GetOffset(this.mChipSize);
			// Index 0 maps to -90 degrees, and each step adds a quarter turn.
			this.mMeshRoot.localRotation = Quaternion.Euler(0f, (float)((this.mRotateNum - 1) * 90), 0f);
		}
		else
		{
			base.transform.localPosition += FurnitureUtility.GetOffset(this.mChipSize);
			if (this.mMeshRoot == null)
			{
				return;
			}
			// A billboard keeps a fixed mesh rotation and shows its facing by which numbered child
			// is active.
			this.mMeshRoot.localRotation = Define.Furniture.ROTATE;
			if (this.mRotateCount == 0)
			{
				return;
			}
			for (int i = 0; i < this.mMeshRoot.childCount; i++)
			{
				Transform child = this.mMeshRoot.GetChild(i);
				child.gameObject.SetActive(false);
			}
			// Index 0 selects the node numbered 01, index 1 selects 02, and so on.
			Transform transform = this.mMeshRoot.Find(Define.Furniture.ROTATE_NODE_NAME + (this.mRotateNum + 1).ToString("00"));
			if (transform)
			{
				transform.gameObject.SetActive(true);
			}
		}
	}

	public void PlayGimmick(FurnitureModel furniture_model)
	{
		FurnitureMasterModel master = furniture_model.Master;
		// Gimmick type 0 spawns a new effect on every call without keeping it; type 1 toggles a
		// kept effect and flips the model's flag.
		if (master.GimmickType == 0)
		{
			SingletonMonoBehaviour<EffectFactory>.Instance.Create(master.EffectId, delegate(EffectController effect_controller)
			{
				this.SetEffectParentAndPosition(effect_controller);
			}, false);
		}
		else if (master.GimmickType == 1)
		{
			if (master.Type == 4)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShotSE(2002200);
			}
			// An active gimmick stops its effect. An inactive one replays the kept effect, or on
			// first use creates, stores and plays it.
			if (furniture_model.IsActiveGimmick)
			{
				if (this.mEffectController)
				{
					this.mEffectController.Stop(false);
				}
			}
			else if (this.mEffectController)
			{
				this.mEffectController.Play(false, 0f);
			}
			else
			{
				SingletonMonoBehaviour<EffectFactory>.Instance.Create(master.EffectId, delegate(EffectController effect_controller)
				{
					this.SetEffectParentAndPosition(effect_controller);
					this.mEffectController = effect_controller;
					this.mEffectController.Play(false, 0f);
				}, false);
			}
			// The flag flips after the effect change, so the branches above read the state from
			// before this call.
			furniture_model.SwitchGimmickFlag();
		}
	}

	public void PlayGate(FurnitureModel furniture_model)
	{
		FurnitureGateController component = base.gameObject.GetComponent<FurnitureGateController>();
		if (component != null)
		{
			component.Play(furniture_model);
		}
	}

	public void PlayJukebox()
	{
		if (!FurnitureUtility.IsJukebox(this.mFurnitureId))
		{
			return;
		}
		// Any earlier note effect is destroyed first, so repeated calls leave a single loop
		// running.
		this.StopJukebox();
		SingletonMonoBehaviour<EffectFactory>.Instance.Create((int)Define.Effect.Id.JukeboxNoteLoop, delegate(EffectController effect_controller)
		{
			this.SetEffectParentAndPositionForJukebox(effect_controller);
			this.mEffectController = effect_controller;
			this.mEffectController.Play(false, 0f);
		}, false);
	}

	public void StopJukebox()
	{
		if (!FurnitureUtility.IsJukebox(this.mFurnitureId))
		{
			return;
		}
		if (this.mEffectController != null)
		{
			UnityEngine.Object.Destroy(this.mEffectController.gameObject);
			this.mEffectController = null;
		}
	}

	public bool IsConnector()
	{
		FurnitureMasterModel furniture = SingletonMonoBehaviour<MasterManager>.Instance.FurnitureMaster.GetFurniture(this.mFurnitureId);
		return furniture.Type == 8 || furniture.Type == 12;
	}

	public void ShowOutline()
	{
	}

	public void HideOutline()
	{
	}

	private void SetupNodeData()
	{
		if (this.mMeshRoot == null)
		{
			return;
		}
		float num = 0f;
		// The deepest mesh bound along z across all mesh filters decides between a 3D model and a
		// flat billboard.
		foreach (MeshFilter meshFilter in this.mMeshRoot.gameObject.GetComponentsInChildren<MeshFilter>())
		{
			if (meshFilter.sharedMesh.bounds.size.z > num)
			{
				num = meshFilter.sharedMesh.bounds.size.z;
			}
		}
		if (num > Define.Furniture.BILLBOARD_THRESHOLD_Z)
		{
			this.mIsBillboard = false;
			this.mRotateCount = Define.Furniture.DEFAULT_ROTATE_COUNT;
			// Connector pieces start hidden; FurnitureConnectChecker later turns on the ones that
			// have a matching neighbour.
			if (this.IsConnector())
			{
				Transform transform = this.mMeshRoot.Find(Define.Furniture.CONNECT_X_NODE_NAME);
				Transform transform2 = this.mMeshRoot.Find(Define.Furniture.CONNECT_Z_NODE_NAME);
				if (transform)
				{
					transform.gameObject.SetActive(false);
				}
				if (transform2)
				{
					transform2.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			this.mIsBillboard = true;
			// Counts numbered nodes from 01 up to the first missing number; for example, nodes 01
			// to 03 give a count of 3. Looping one past the child count ensures a missing number
			// is reached.
			for (int j = 0; j < this.mMeshRoot.childCount + 1; j++)
			{
				if (this.mMeshRoot.Find(Define.Furniture.ROTATE_NODE_NAME + (j + 1).ToString("00")) == null)
				{
					this.mRotateCount = j;
					break;
				}
			}
			for (int k = 0; k < this.mMeshRoot.childCount; k++)
			{
				Transform child = this.mMeshRoot.GetChild(k);
				child.gameObject.SetActive(false);
			}
			// Shows only the first rotation node, or the connector body when there is no rotation
			// node; SetRotate later changes which node is visible.
			Transform transform3 = this.mMeshRoot.Find(Define.Furniture.FIRST_ROTATE_NODE_NAME);
			Transform transform4 = this.mMeshRoot.Find(Define.Furniture.CONNECT_BODY_NODE_NAME);
			if (transform3)
			{
				transform3.gameObject.SetActive(true);
			}
			else if (transform4)
			{
				transform4.gameObject.SetActive(true);
			}
		}
	}

	private void SetupGimmick(FurnitureModel furniture_model)
	{
		// Only restores an effect whose gimmick is already active, and only for gimmick type 1.
		if (!furniture_model.IsActiveGimmick)
		{
			return;
		}
		FurnitureMasterModel master = furniture_model.Master;
		if (master.GimmickType == 1)
		{
			if (this.mEffectController)
			{
				this.mEffectController.Remove();
			}
			SingletonMonoBehaviour<EffectFactory>.Instance.Create(master.EffectId, delegate(EffectController effect_controller)
			{
				this.SetEffectParentAndPosition(effect_controller);
				this.mEffectController = effect_controller;
				this.mEffectController.Play(false, 2f);
			}, false);
		}
	}

	private void SetEffectParentAndPosition(EffectController effect_controller)
	{
		if (this.mMeshRoot != null)
		{
			Transform transform = this.mMeshRoot.Find(Define.Furniture.EFFECT_NODE_NAME);
			if (transform)
			{
				effect_controller.SetLocalPosition(transform.localPosition);
			}
		}
		// With worldPositionStays false, the local position set above is kept relative to the
		// furniture root.
		effect_controller.transform.SetParent(base.transform, false);
	}

	private void SetEffectParentAndPositionForJukebox(EffectController effect_controller)
	{
		if (this.mMeshRoot != null)
		{
			Transform transform = this.mMeshRoot.Find(Define.Furniture.EFFECT_NODE_NAME);
			// When the mesh root has no effect node of its own, the node is taken from the first
			// active child, such as the visible rotation node.
			if (transform == null)
			{
				foreach (Transform child in this.mMeshRoot)
				{
					if (child.gameObject.activeSelf)
					{
						transform = child.Find(Define.Furniture.EFFECT_NODE_NAME);
						break;
					}
				}
			}
			if (transform)
			{
				effect_controller.SetLocalPosition(transform.localPosition);
			}
		}
		// The effect is parented to the mesh root rather than the furniture root, so it follows
		// the mesh root's rotation.
		effect_controller.transform.SetParent(this.mMeshRoot, false);
	}

	private void SetupGate(FurnitureModel furniture_model)
	{
		FurnitureGateController component = base.gameObject.GetComponent<FurnitureGateController>();
		if (component != null)
		{
			component.SetupCondition(furniture_model);
		}
	}

	private void SetColliderSize(int size_x, int size_z)
	{
		if (this.mBoxCollider == null)
		{
			return;
		}
		// The size is the footprint in chips, one chip high, times the chip size and the rate.
		this.mBoxCollider.size = (Vector3.right * (float)size_x + Vector3.forward * (float)size_z + Vector3.up) * this.mChipSize * this.mBoxColliderRate;
		// 3D models were already centred by SetRotate, so their centre only rises half a chip.
		// Billboards get their centre pushed to the middle of the footprint; for example, a 3 by 2
		// footprint gives 1.5 and 1 chips.
		if (!this.IsBillboard)
		{
			this.mBoxCollider.center = Vector3.up * 0.5f * this.mChipSize;
		}
		else
		{
			float centerX = (float)(size_x / 2) + (float)(size_x % 2) * 0.5f;
			float centerZ = (float)(size_z / 2) + (float)(size_z % 2) * 0.5f;
			this.mBoxCollider.center = (Vector3.right * centerX + Vector3.forward * centerZ + Vector3.up * 0.5f) * this.mChipSize;
		}
	}

	private void SetupGateNavMeshObstacle()
	{
		MeshRenderer[] componentsInChildren = base.gameObject.GetComponentsInChildren<MeshRenderer>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			// Each mesh renderer gets its own collider and obstacle; Unity sizes an added
			// BoxCollider to the renderer's bounds.
			BoxCollider boxCollider = componentsInChildren[i].gameObject.AddComponent<BoxCollider>();
			NavMeshObstacle navMeshObstacle = componentsInChildren[i].gameObject.AddComponent<NavMeshObstacle>();
			if (boxCollider.size.x < this.mChipSize && boxCollider.size.z < this.mChipSize)
			{
				// Each horizontal side is raised to at least one chip and then scaled by 0.95;
				// with chip size 1, a post 0.3 wide becomes 0.95.
				navMeshObstacle.size = new Vector3(Mathf.Max(boxCollider.size.x, this.mChipSize) * FurnitureController.ADJUSTMENT_GATE_COLLISION_SIZE, boxCollider.size.y, Mathf.Max(boxCollider.size.z, this.mChipSize) * FurnitureController.ADJUSTMENT_GATE_COLLISION_SIZE);
			}
			else
			{
				navMeshObstacle.size = new Vector3(Mathf.Max(boxCollider.size.x, this.mChipSize) * FurnitureController.ADJUSTMENT_GATE_COLLISION_SIZE, boxCollider.size.y, Mathf.Max(boxCollider.size.z, this.mChipSize) * FurnitureController.ADJUSTMENT_GATE_COLLISION_SIZE);
			}
			navMeshObstacle.center = boxCollider.center;
			navMeshObstacle.carving = true;
		}
	}

	private void SetupArchNavMeshObstacle(int width)
	{
		if (this.mMeshRoot == null)
		{
			return;
		}
		// Places two one-chip obstacles at plus and minus offset along local x, which blocks only
		// the arch's end chips. A width of 3 gives an offset of 1 chip and leaves the middle chip
		// free; a width of 4 gives 1.5.
		width--;
		float offset = (float)(width / 2) + (float)(width % 2) * 0.5f;
		GameObject gameObject = new GameObject();
		gameObject.transform.SetParent(this.mMeshRoot, false);
		NavMeshObstacle navMeshObstacle = gameObject.AddComponent<NavMeshObstacle>();
		navMeshObstacle.size = (Vector3.right + Vector3.forward + Vector3.up) * this.mChipSize;
		navMeshObstacle.center = (Vector3.right * offset + Vector3.up * 0.5f) * this.mChipSize;
		navMeshObstacle.carving = true;
		gameObject = new GameObject();
		gameObject.transform.SetParent(this.mMeshRoot, false);
		navMeshObstacle = gameObject.AddComponent<NavMeshObstacle>();
		navMeshObstacle.size = (Vector3.right + Vector3.forward + Vector3.up) * this.mChipSize;
		navMeshObstacle.center = (Vector3.left * offset + Vector3.up * 0.5f) * this.mChipSize;
		navMeshObstacle.carving = true;
	}
}
