// Stand-in for the Unity engine: UnityEngine.AI.NavMesh and its query types. The stand-in's navigation mesh is the ground, the plane y = 0 everywhere, of the Walkable area but inside NavMeshModifierVolumes, so queries give straight-line answers on it.
namespace UnityEngine.AI
{
	public enum NavMeshPathStatus
	{
		PathComplete = 0,
		PathPartial = 1,
		PathInvalid = 2,
	}

	public enum ObstacleAvoidanceType
	{
		NoObstacleAvoidance = 0,
		LowQualityObstacleAvoidance = 1,
		MedQualityObstacleAvoidance = 2,
		GoodQualityObstacleAvoidance = 3,
		HighQualityObstacleAvoidance = 4,
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public int mask { get; set; }
		public bool hit { get; set; }
	}

	public sealed class NavMeshPath
	{
		internal Vector3[] mCorners = new Vector3[0];
		internal NavMeshPathStatus mStatus = NavMeshPathStatus.PathInvalid;

		public NavMeshPath()
		{
		}

		public Vector3[] corners
		{
			get { return (Vector3[])mCorners.Clone(); }
		}

		public NavMeshPathStatus status
		{
			get { return mStatus; }
		}
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		// Unity's built-in areas, then the project's areas from 3 on.
		static readonly string[] sAreaNames =
		{
			"Walkable", "Not Walkable", "Jump",
			"Grass", "Soil", "Rock", "Wood", "Sea", "River", "Farm",
			"NoAnimalGrass", "NoAnimalSoil", "NoAnimalRock", "NoAnimalWood",
			"RoadGrass", "RoadSoil", "RoadRock", "RoadWood",
			"NoAnimalCanPetGrass", "NoAnimalCanPetSoil", "NoHorseGrass", "NoRideHorseGrass",
		};

		// The area of the stand-in's mesh outside the modifier volumes.
		internal const int WALKABLE_MASK = 1 << 0;

		// -1 for a name that is not an area of the project.
		public static int GetAreaFromName(string areaName)
		{
			return System.Array.IndexOf(sAreaNames, areaName);
		}

		internal static bool AllowsMesh(int area_mask)
		{
			return (area_mask & WALKABLE_MASK) != 0;
		}

		// The point of the mesh under or over the source, when the mask takes in the area there.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit();
			int area_mask = 1 << NavMeshModifierVolume.AreaAt(sourcePosition);
			if ((areaMask & area_mask) == 0)
			{
				hit.position = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
				return false;
			}
			hit.position = OnMesh(sourcePosition);
			hit.mask = area_mask;
			hit.hit = true;
			return true;
		}

		// The mesh has no edges, so the nearest edge point is the source itself.
		public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
		{
			bool found = SamplePosition(sourcePosition, out hit, 0.0f, areaMask);
			hit.normal = found ? Vector3.forward : Vector3.zero;
			return found;
		}

		// The straight line from source to target, both put onto the mesh.
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			if (!AllowsMesh(areaMask))
			{
				path.mCorners = new Vector3[0];
				path.mStatus = NavMeshPathStatus.PathInvalid;
				return false;
			}
			path.mCorners = new Vector3[] { OnMesh(sourcePosition), OnMesh(targetPosition) };
			path.mStatus = NavMeshPathStatus.PathComplete;
			return true;
		}

		static Vector3 OnMesh(Vector3 position)
		{
			return new Vector3(position.x, 0.0f, position.z);
		}
	}
}
