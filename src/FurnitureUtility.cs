/*
 * Converts floor cells between id, name and position forms, and classifies furniture by the Type
 * field of its master record. A floor id packs x into the hundreds and z into the last two digits,
 * so the conversions only round-trip while z stays within 0 to 99.
 */
using UnityEngine;

public static class FurnitureUtility
{
	public static int ToFloorId(string floor_name)
	{
		// Example: "03_12" gives 3 × 100 + 12 = 312; a name without exactly one underscore gives
		// 0, and int.Parse throws on a non-numeric part.
		string[] array = floor_name.Split('_');
		if (array.Length == 2)
		{
			int num = int.Parse(array[0]);
			int num2 = int.Parse(array[1]);
			return num * 100 + num2;
		}
		return 0;
	}

	public static int ToFloorId(Vector3 floor_pos)
	{
		// The casts truncate toward zero, so position (3.7, 0, 12.2) maps to 312.
		return (int)floor_pos.x * 100 + (int)floor_pos.z;
	}

	public static string ToFloorName(int floor_id)
	{
		// Example: 312 becomes "03_12" and 5 becomes "00_05".
		return (floor_id / 100).ToString("00") + "_" + (floor_id % 100).ToString("00");
	}

	public static Vector3 ToFloorVec(int floor_id)
	{
		// Example: 312 becomes (3, 0, 12).
		return Vector3.right * (floor_id / 100) + Vector3.forward * (floor_id % 100);
	}

	public static Vector3 GetOffset(float chip_size)
	{
		return Define.Furniture.OFFSET_BASE * chip_size;
	}

	public static bool IsOutdoorFurniture(int furniture_id)
	{
		var furnitureMaster = SingletonMonoBehaviour<MasterManager>.Instance.FurnitureMaster;
		var master_model = furnitureMaster.GetFurniture(furniture_id);
		// An id with no master record counts as not outdoor.
		if (master_model == null ) {
			return false;
		}
		if ( master_model.Type == (int)Define.Furniture.Type.OUTDOOR ||
			 master_model.Type == (int)Define.Furniture.Type.EATABLES ||
			 master_model.Type == (int)Define.Furniture.Type.EATABLES_CHAIR ||
			 master_model.Type == (int)Define.Furniture.Type.LANTERN ||
			 master_model.Type == (int)Define.Furniture.Type.OUTDOOR_CHAIR ||
			 master_model.Type == (int)Define.Furniture.Type.ROAD_PARTS ||
			 master_model.Type == (int)Define.Furniture.Type.JUKEBOX_OUTDOOR ||
			 master_model.Type == (int)Define.Furniture.Type.EXTERIOR_CHAIR
		) {
			return true;
		}
		return false;
	}

	public static bool IsJukebox(int furniture_id)
	{
		// This and the other id overloads pass the looked-up record on, and a missing record is
		// treated as false.
		return IsJukebox(SingletonMonoBehaviour<MasterManager>.Instance.FurnitureMaster.GetFurniture(furniture_id));
	}

	public static bool IsJukebox(FurnitureMasterModel master_model)
	{
		if (master_model == null) {
			return false;
		}
		return master_model.Type == (int)Define.Furniture.Type.JUKEBOX || master_model.Type == (int)Define.Furniture.Type.JUKEBOX_OUTDOOR;
	}

    public static bool IsRoad(int furniture_id)
    {
        return IsRoad(SingletonMonoBehaviour<MasterManager>.Instance.FurnitureMaster.GetFurniture(furniture_id));
    }

    public static bool IsRoad(FurnitureMasterModel master_model)
    {
        if (master_model == null)
        {
            return false;
        }
        return master_model.Type == (int)Define.Furniture.Type.ROAD_PARTS;
    }

    public static bool IsChair(int furniture_id)
    {
        return IsChair(SingletonMonoBehaviour<MasterManager>.Instance.FurnitureMaster.GetFurniture(furniture_id));
    }

    public static bool IsChair(FurnitureMasterModel master_model)
    {
        if (master_model == null)
        {
            return false;
        }
        // Both CHAIR and EXTERIOR_CHAIR count as chairs.
        return master_model.Type == (int)Define.Furniture.Type.CHAIR || master_model.Type == (int)Define.Furniture.Type.EXTERIOR_CHAIR;
    }
}
