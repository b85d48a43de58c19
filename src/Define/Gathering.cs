/*
 * Defines gathering group numbers, rarity tiers with their default probabilities, the weed ID and
 * the prefab paths for the gathering controller and sprite; all are static values with no
 * behaviour.
 */
using UnityEngine;

namespace Define {

	public static class Gathering {

		#region ENUM

		public enum GroupEnum {
			Forest00 = 100,
			Forest01 = 101,
			Forest02 = 102,
			Forest03 = 103,
			Mountain00 = 200,
			Mountain01 = 201,
			Mountain02 = 202,
			Mountain03 = 203,
			Sea00 = 300,
			Sea01 = 301,
			Sea02 = 302,
			Sea03 = 303,
			Cave00 = 400,
			Cave01 = 401,
			Farm00 = 500,
			Farm01 = 501,
		}

		public static class Rarity {
			public enum TypeEnum { N, R, SR, SSR, None, Length }

			/// <summary>
			/// The five defaults sum to 100 (50 + 25 + 10 + 5 + 10) and follow the order of
			/// TypeEnum, whose Length member equals 5, the tier count.
			/// </summary>
			public static readonly int N_DEFAULT_PROBABILITY = 50;
			public static readonly int R_DEFAULT_PROBABILITY = 25;
			public static readonly int SR_DEFAULT_PROBABILITY = 10;
			public static readonly int SSR_DEFAULT_PROBABILITY = 5;
			public static readonly int NONE_DEFAULT_PROBABILITY = 10;
		}

		#endregion

		#region Static Variables

		public static readonly int ID_WEED = 500;

		public static readonly string CONTROLLER_RESOURCE_PATH = "Prefabs/Farm/GatheringController";
		public static readonly string SPRITE_RESOURCE_PATH = "Prefabs/Farm/GatheringSprite";

		#endregion

	}
}
