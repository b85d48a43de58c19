namespace Define
{
	/// <summary>
	/// オブジェクトのリソース
	/// </summary>
	public static class ObjectResource
	{
		/// <summary>
		/// ガジェットの効果のエフェクト（Effect.Id）
		/// </summary>
		public enum Effect
		{
			RECOVERY_STAMINA = (int)Define.Effect.Id.CheerUpBomb,			// 元気回復ボム
			GOOD_LUCK = (int)Define.Effect.Id.GoodLuckMoon,					// 幸運のお月さま
			CHANGE_STAMINA_CONSUMPTION = (int)Define.Effect.Id.Keronpas,	// ケロンパス
			HUGE_HEAD = (int)Define.Effect.Id.BodyPump,						// 空気入れ
		}
	}
}
