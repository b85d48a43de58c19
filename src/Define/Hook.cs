using UnityEngine;

namespace Define {
	public static class Hook {
		// フックIDの下2桁を除いた値からマップIDを取得する
		// 例：フックID=703 => 7はマップID
		public static int ConvertHookIdToMapId( int hook_id ) {
			// Integer division drops the last two digits, so 700 to 799 all map to 7. A map can
			// therefore hold at most 100 hook ids.
			return hook_id / HOOK_ID_DIGIT_FIELDS;
		}

		/// <summary>
		/// These are flags, so one hook can combine several, e.g. CanSit | CanSleep. New values
		/// need the next unused bit.
		/// </summary>
		[global::System.FlagsAttribute]
		public enum Attribute {
			None = 0,
			/// <summary>
			/// Unset is None: asking for it takes any hook, and excepting it excepts nothing.
			/// </summary>
			Unset = None,
			Private = 1 << 0,
			Hidden = 1 << 1,
			Fix = 1 << 2,
			CanSit = 1 << 3,
			CanSleep = 1 << 4,
			CanEat = 1 << 5,
			Entrance = 1 << 6,
		}

		private static readonly int HOOK_ID_DIGIT_FIELDS = 100;
	}
}
