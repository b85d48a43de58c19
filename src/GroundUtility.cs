/*
 * Works on a ground grid stored as a flat array indexed by x × size_z + z. It builds ground area
 * models and turns obstacle footprints into relative offsets rotated to one of four directions. It
 * picks the cells a footprint covers and places obstacles or weeds on flat cells, scanning from a
 * random start and wrapping around the array.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GroundUtility
{
	public static GroundAreaModel[] InitializeGroundAreas(MapModel map, MapModel upper_map, GroundAreaCreator[] creators)
	{
		GroundAreaModel[] ret = new GroundAreaModel[creators.Length];
		for (int i = 0; i < creators.Length; ++i) {
			ret[i] = creators[i].CreateGroundAreaModel(map.MineFloor);
		}

		// The upper map's hole index is passed only when the upper map exists and is a mine;
		// otherwise -1 is passed.
		int ground_index = (upper_map != null && upper_map.IsMine ? upper_map.HoleIndex : -1);

		map.SetupGroundAreas(ret, ground_index);

		return ret;
	}

	public static ICommandHolderObject SelectGround(ICommandHolderObject[] objects)
	{
		if (objects == null) {
			return null;
		}

		for (int i = 0; i < objects.Length; ++i) {
			// Returns the first object of GROUND type, or null if none is found.
			if (objects[i].Type == Define.Action.ObjectId.GROUND) {
				return objects[i];
			}
		}

		return null;
	}

	public static Vector3[] ToRange(int size_x, int size_z)
	{
		List<Vector3> range = new List<Vector3>();
		// Offsets come out x-major; a 2 by 3 footprint gives (0,0,0), (0,0,1), (0,0,2), (1,0,0)
		// and so on.
		for (int x = 0; x < size_x; ++x) {
			for (int z = 0; z < size_z; ++z) {
				range.Add(new Vector3(x, 0, z));
			}
		}
		return range.ToArray();
	}

	public static Vector3[] RotateRange(Vector3[] range, Vector3 dir)
	{
		if (range == null) {
			return null;
		}

		Quaternion rot = Quaternion.identity;
		float angle = Vector3.Angle(Vector3.forward, dir);

		// Vector3.Angle only returns 0 to 180, so a negative x is mapped to 180 to 360 to give a
		// full turn from forward.
		if (dir.x < 0) {
			angle = 360f - angle;
		}

		for (int i = 0; i < 4; ++i) {
			// Snaps the heading to a quarter turn: 100° falls under 135 and gives a 90° rotation,
			// and anything above 315 matches no bucket and keeps the identity, the same as 0°.
			if (angle <= 45f + 90f * i) {
				rot = Quaternion.Euler(new Vector3(0, 90f * i, 0));
				break;
			}
		}

		Matrix4x4 trs = Matrix4x4.identity;
		trs.SetTRS(Vector3.zero, rot, Vector3.one);

		Vector3[] ret = new Vector3[range.Length];
		for (int i = 0; i < range.Length; ++i) {
			ret[i] = trs.MultiplyPoint3x4(range[i]);
		}

		return ret;
	}

	public static GroundModel[] SelectGroundsInRange(GroundModel[] grounds, int size_x, int size_z, int base_index, Vector3[] range)
	{
		int x, z;
		// Splits the flat index into x = index / size_z and z = the remainder; with size_z 10,
		// index 23 gives x 2 and z 3.
		x = System.Math.DivRem(base_index, size_z, out z);

		List<GroundModel> selection = new List<GroundModel>();
		for (int i = 0; i < range.Length; ++i) {
			int select_x = x + Mathf.RoundToInt(range[i].x);
			int select_z = z + Mathf.RoundToInt(range[i].z);

			// Cells outside the grid are dropped, so the result can be shorter than the range;
			// TrySpawnObstacleOnGround compares the lengths to detect this.
			if (select_x < 0 || select_x >= size_x || select_z < 0 || select_z >= size_z) {
				continue;
			}

			int select_index = select_x * size_z + select_z;
			selection.Add(grounds[select_index]);
		}

		return selection.ToArray();
	}

	public static void SpawnObstacleOnGroundRandomly(GroundModel[] grounds, int size_x, int size_z, Define.Obstacle.Id obstacle_id, int num)
	{
		for (int i = 0; i < num; ++i) {
			int start = UnityEngine.Random.Range(0, grounds.Length);
			int index = start;
			// Tries each index forward from a random start, wrapping at the end; a full circle
			// with no fit stops all remaining spawns.
			while (!TrySpawnObstacleOnGround(grounds, size_x, size_z, index, obstacle_id)) {
				++index;
				if (index >= grounds.Length) {
					index = 0;
				}
				if (index == start) {
					return;
				}
			}
		}
	}

	public static void DestroyObstacleOnGround(GroundModel[] grounds, int ground_id)
	{
		// Cells the obstacle filled are flattened first, then the anchor cell is flattened and its
		// filled list cleared.
		int[] filled = grounds[ground_id].FilledGroundIds;

		for (int i = 0; i < filled.Length; ++i) {
			grounds[filled[i]].Flatten();
		}
		grounds[ground_id].Flatten();
		grounds[ground_id].ClearFilledGroundIds();
	}

	public static void SpawnWeedOnGroundRandomly(GroundModel[] grounds, int num)
	{
		for (int i = 0; i < num; ++i) {
			int start = UnityEngine.Random.Range(0, grounds.Length);
			int index = start;
			// Finds the first flat cell from a random start; if none is flat, the remaining weeds
			// are skipped.
			while (!grounds[index].IsFlat) {
				++index;
				if (index >= grounds.Length) {
					index = 0;
				}
				if (index == start) {
					return;
				}
			}
			grounds[index].GrowWeed(100);
		}
	}

	private static bool TrySpawnObstacleOnGround(GroundModel[] grounds, int size_x, int size_z, int index, Define.Obstacle.Id obstacle_id)
	{
		if (!grounds[index].IsFlat) {
			return false;
		}

		ObstacleMasterModel obstacle = SingletonMonoBehaviour<MasterManager>.Instance.FarmMaster.GetObstacle((int)obstacle_id);
		Vector3[] range = ToRange(obstacle.SizeX, obstacle.SizeZ);
		GroundModel[] selection = SelectGroundsInRange(grounds, size_x, size_z, index, range);

		if (selection == null) {
			grounds[index].SpawnObstacle(obstacle_id);
			return true;
		}
		// A footprint that reaches past the grid edge fails at this anchor, and the caller moves
		// on to the next index.
		if (selection.Length != range.Length) {
			return false;
		}

		for (int i = 0; i < selection.Length; ++i) {
			if (!selection[i].IsFlat) {
				return false;
			}
		}

		for (int i = 0; i < selection.Length; ++i) {
			// The anchor is part of its own footprint at offset (0,0,0) and is skipped, so only
			// the other cells are marked as filled by it.
			if (selection[i].Id == grounds[index].Id) {
				continue;
			}
			grounds[index].FillOther(selection[i]);
		}
		grounds[index].SpawnObstacle(obstacle_id);
		return true;
	}
}
