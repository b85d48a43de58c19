namespace Define
{
		/// <summary>
		/// シーン.
		/// </summary>
		public static class Scene
		{
				#region シーン名.
				/// <summary>
				/// 名.
				/// </summary>
				public enum NameEnum
				{
						//=== プレミスシーン.
						Title = 0,	//! タイトル.
						Farm,		//! 牧場.
						Event,		//! イベント用.

						//=== ミニゲーム.
						BugRace,	//! 虫相撲.
						Shooting,	//! 射撃.
						Watermelon,	//! スイカ割り.
						Lithography,//! リソグラフ.
						Movie,		//! ムービー.
						Treasure,	//! トレジャーハント.
						HorseRace,	//! 競馬場.

						/// <summary>
						/// Length equals the count of scenes, 10. None is declared after it with
						/// the explicit value -1, so it does not change that count.
						/// </summary>
						Length,
						None = -1,
				}
				#endregion

				/// <summary>
				/// 牧場シーンステート.
				/// </summary>
				public static class Farm
				{
						public enum StateEnum
						{
								Free,			//! 自由状態.
								Talk,			//! 会話状態.
								Action,			//! アクション状態.
								Charge,         //! エネルギーチャージ状態.
								Work,			//! 作業状態.
								CustomAction,	//! カスタムアクション状態.
								AnimalGrab,		//! 動物つかみ状態.
								AnimalLiftUp,	//! 動物持ち上げ状態.
								Overwork,		//! 過労時状態.
								Sleep,			//! 就寝.
								Warning,		//! 警告状態.
								AnimalPregnant,	//! 動物妊娠中.
								AnimalEvent,	//! 動物イベント中.
								Fishing,		//! 釣り中.
								UI,             //! UI操作状態.
								BugCatching,	//! 虫取り中.
								ActionTarget,	//! アクションターゲット指定中.
								UsingGadget,    //! ガジェット使用中.
								RideHorse,      //! 乗馬
								ThanksgivingPresent,	// 感謝祭プレゼント受け渡し
								MakeSnowman,			// 雪だるま作成
								/// <summary>
								/// Length is the count of farm states. New states go before it so
								/// that it stays a count.
								/// </summary>
								Length,
								None = -1,

								Normal = Free,	//! 通常（自由状態）.
						}

						//! NPCコントローラのリソースパス.
						public static readonly string NPC_CONTROLLER_RESOURCE_PATH			= "Prefabs/Farm/NpcController";
						//! おみくるコントローラのリソースパス.
						public static readonly string ANIMAL_CONTROLLER_RESOURCE_PATH		= "Prefabs/Farm/AnimalController";
						//! むしコントローラのリソースパス.
						public static readonly string BUG_CONTROLLER_RESOURCE_PATH			= "Prefabs/Farm/BugController";
						//! 家畜のコントローラのリソースパス.
						public static readonly string PATROL_ANIMAL_CONTROLLER_RESOURCE_PATH= "Prefabs/Farm/PatrolAnimalController";
				}
		}
}
