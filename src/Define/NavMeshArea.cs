/*
 * Looks up each named navigation mesh area's index once, when the class is first used, and stores
 * a one-bit mask beside it. It then ORs those masks into surface groups: grass, soil, rock and
 * wood sound areas, plus the sea-and-river and winter footprint areas. A 32-bit int mask can hold
 * areas 0 to 31, which is why the last area index is 31.
 */
using UnityEngine;

namespace Define
{
	public static class NavMeshArea
	{
		/// <summary>
		/// ナビメッシュのエリア
		/// </summary>
		// あるけない場所
		public static readonly int INDEX_NOT_WALKABLE = UnityEngine.AI.NavMesh.GetAreaFromName("Not Walkable");
		/// <summary>
		/// Each MASK field reads the INDEX field declared just above it. Static readonly fields
		/// initialize in textual order, so a MASK moved above its INDEX would read 0 and become 1,
		/// the Walkable bit.
		/// </summary>
		public static readonly int MASK_NOT_WALKABLE = 1 << INDEX_NOT_WALKABLE;
		// あるける場所
		public static readonly int INDEX_WALKABLE = UnityEngine.AI.NavMesh.GetAreaFromName("Walkable");
		/// <summary>
		/// Walkable is Unity's built-in area 0, so this mask is 1, and Not Walkable is built-in
		/// area 1, which gives 2 above.
		/// </summary>
		public static readonly int MASK_WALKABLE = 1 << INDEX_WALKABLE;
		// 地面の種類
		public static readonly int INDEX_GRASS = UnityEngine.AI.NavMesh.GetAreaFromName("Grass");
		/// <summary>
		/// GetAreaFromName returns -1 for an undefined area name, and 1 &lt;&lt; -1 then yields 1
		/// &lt;&lt; 31, because C# keeps only the low five bits of the shift count.
		/// </summary>
		public static readonly int MASK_GRASS = 1 << INDEX_GRASS;
		public static readonly int INDEX_SOIL = UnityEngine.AI.NavMesh.GetAreaFromName("Soil");
		public static readonly int MASK_SOIL = 1 << INDEX_SOIL;
		public static readonly int INDEX_ROCK = UnityEngine.AI.NavMesh.GetAreaFromName("Rock");
		public static readonly int MASK_ROCK = 1 << INDEX_ROCK;
		public static readonly int INDEX_WOOD = UnityEngine.AI.NavMesh.GetAreaFromName("Wood");
		public static readonly int MASK_WOOD = 1 << INDEX_WOOD;
		// 海、川
		public static readonly int INDEX_SEA = UnityEngine.AI.NavMesh.GetAreaFromName("Sea");
		/// <summary>
		/// Sea and River make up the footprint area mask and belong to no sound group.
		/// </summary>
		public static readonly int MASK_SEA = 1 << INDEX_SEA;
		public static readonly int INDEX_RIVER = UnityEngine.AI.NavMesh.GetAreaFromName("River");
		public static readonly int MASK_RIVER = 1 << INDEX_RIVER;
		// 農場の地面
		public static readonly int INDEX_FARM = UnityEngine.AI.NavMesh.GetAreaFromName("Farm");
		/// <summary>
		/// Farm ground counts as soil and is ORed into the soil sound group.
		/// </summary>
		public static readonly int MASK_FARM = 1 << INDEX_FARM;
		// 動物が入れないエリア
		public static readonly int INDEX_NO_ANIMAL_GRASS = UnityEngine.AI.NavMesh.GetAreaFromName("NoAnimalGrass");
		/// <summary>
		/// NoAnimal areas exist per surface, so each one can join its own surface's sound group;
		/// for example, NoAnimalRock joins the rock group.
		/// </summary>
		public static readonly int MASK_NO_ANIMAL_GRASS = 1 << INDEX_NO_ANIMAL_GRASS;
		public static readonly int INDEX_NO_ANIMAL_SOIL = UnityEngine.AI.NavMesh.GetAreaFromName("NoAnimalSoil");
		public static readonly int MASK_NO_ANIMAL_SOIL = 1 << INDEX_NO_ANIMAL_SOIL;
		public static readonly int INDEX_NO_ANIMAL_ROCK = UnityEngine.AI.NavMesh.GetAreaFromName("NoAnimalRock");
		public static readonly int MASK_NO_ANIMAL_ROCK = 1 << INDEX_NO_ANIMAL_ROCK;
		public static readonly int INDEX_NO_ANIMAL_WOOD = UnityEngine.AI.NavMesh.GetAreaFromName("NoAnimalWood");
		public static readonly int MASK_NO_ANIMAL_WOOD = 1 << INDEX_NO_ANIMAL_WOOD;
		// 街全般
		public static readonly int INDEX_ROAD_GRASS = UnityEngine.AI.NavMesh.GetAreaFromName("RoadGrass");
		public static readonly int MASK_ROAD_GRASS = 1 << INDEX_ROAD_GRASS;
		public static readonly int INDEX_ROAD_SOIL = UnityEngine.AI.NavMesh.GetAreaFromName("RoadSoil");
		public static readonly int MASK_ROAD_SOIL = 1 << INDEX_ROAD_SOIL;
		public static readonly int INDEX_ROAD_ROCK = UnityEngine.AI.NavMesh.GetAreaFromName("RoadRock");
		public static readonly int MASK_ROAD_ROCK = 1 << INDEX_ROAD_ROCK;
		public static readonly int INDEX_ROAD_WOOD = UnityEngine.AI.NavMesh.GetAreaFromName("RoadWood");
		public static readonly int MASK_ROAD_WOOD = 1 << INDEX_ROAD_WOOD;
		// 動物が入れないがペットは入れるエリア
		public static readonly int INDEX_NO_ANIMAL_CAN_PET_GRASS = UnityEngine.AI.NavMesh.GetAreaFromName("NoAnimalCanPetGrass");
		/// <summary>
		/// Pet-allowed areas come only in grass and soil variants, so they appear only in those two
		/// sound groups.
		/// </summary>
		public static readonly int MASK_NO_ANIMAL_CAN_PET_GRASS = 1 << INDEX_NO_ANIMAL_CAN_PET_GRASS;
		public static readonly int INDEX_NO_ANIMAL_CAN_PET_SOIL = UnityEngine.AI.NavMesh.GetAreaFromName("NoAnimalCanPetSoil");
		public static readonly int MASK_NO_ANIMAL_CAN_PET_SOIL = 1 << INDEX_NO_ANIMAL_CAN_PET_SOIL;
		// 馬が歩けない場所
		public static readonly int INDEX_NO_HORSE_GRASS = UnityEngine.AI.NavMesh.GetAreaFromName("NoHorseGrass");
		public static readonly int MASK_NO_HORSE_GRASS = 1 << INDEX_NO_HORSE_GRASS;
		// 馬に乗ることが出来ない場所
		public static readonly int INDEX_NO_RIDE_HORSE_GRASS = UnityEngine.AI.NavMesh.GetAreaFromName("NoRideHorseGrass");
		/// <summary>
		/// The grass sound group contains Walkable plus every grass variant, while the winter
		/// footprint group has the same grass bits without Walkable. A new area gets no sound or
		/// footprint behaviour until its mask is ORed into the groups below.
		/// </summary>
		public static readonly int MASK_NO_RIDE_HORSE_GRASS = 1 << INDEX_NO_RIDE_HORSE_GRASS;
		// 草場
		public static readonly int MASK_GRASS_SOUND_AREA = MASK_GRASS 
															| MASK_WALKABLE 
															| MASK_NO_ANIMAL_GRASS 
															| MASK_ROAD_GRASS 
															| MASK_NO_ANIMAL_CAN_PET_GRASS 
															| MASK_NO_HORSE_GRASS
															| MASK_NO_RIDE_HORSE_GRASS;
		// 土場
		public static readonly int MASK_SOIL_SOUND_AREA = MASK_SOIL 
															| MASK_FARM 
															| MASK_NO_ANIMAL_SOIL 
															| MASK_ROAD_SOIL 
															| MASK_NO_ANIMAL_CAN_PET_SOIL;
		// 岩場
		public static readonly int MASK_ROCK_SOUND_AREA = MASK_ROCK 
															| MASK_NO_ANIMAL_ROCK 
															| MASK_ROAD_ROCK;
		// 木場
		public static readonly int MASK_WOOD_SOUND_AREA = MASK_WOOD 
															| MASK_NO_ANIMAL_WOOD 
															| MASK_ROAD_WOOD;
		// 足跡ができないエリア
		public static readonly int MASK_FOOT_PRINT_AREA = MASK_SEA
															| MASK_RIVER;
		// 冬時の足跡に関わるエリア
		public static readonly int MASK_WINTER_FOOT_PRINT_AREA = MASK_GRASS
															| MASK_NO_ANIMAL_GRASS
															| MASK_ROAD_GRASS
															| MASK_NO_ANIMAL_CAN_PET_GRASS
															| MASK_NO_HORSE_GRASS
															| MASK_NO_RIDE_HORSE_GRASS;

		/// <summary>
		/// 最後のエリアのインデックス
		/// </summary>
		public static readonly int LAST_AREA_INDEX = 32 - 1;
	}
}
