/*
 * Holds carnival constants and type tests over TypeEnum, which tell whether an event type is a
 * mini-game, a contest or thanksgiving. It also holds the state of a day's carnival and the anchor
 * name patterns.
 */
namespace Define
{
    public static class Carnival
    {

        public static readonly string BUILDING_ANCHORS_NAME = "CarnivalAnchors";
        /// <summary>
        /// The {0} is filled by string.Format; for example, 3 gives "CarnivalAnchor_3".
        /// </summary>
        public static readonly string BUILDING_ANCHOR_NAME_FORMAT = "CarnivalAnchor_{0}";
        public static class Thanksgiving
        {
            public const int PRESENT_ITEM_ID = 3300105;

            public const int FARM_PLAYER_HOOK_ID = 1000097;
            public const int FARM_NPC_ENTER_HOOK_ID = 1000098;
            public const int FARM_NPC_HOOK_ID = 1000099;
        }

        public static class Harvest
        {
            public const int INGREDIENTS_ITEM_COUNT = 2;   // 食材のバリエーション数
        }

        /// <summary>
        /// None and NotHeld are other names of Begin, the state before the day's carnival has begun.
        /// </summary>
        public enum StateEnum
        {
            Begin,
            Held,
            AfterBeginEvent,
            AfterEndEvent,

            None = Begin,
            NotHeld = Begin,
        }

        /// <summary>
        /// BugFight shares BugRaceGame's value, so it is a mini-game too; Harvest and Interaction
        /// are not.
        /// </summary>
        public static bool IsMiniGame(TypeEnum type)
        {
            switch (type)
            {
            case TypeEnum.ShootingGame:
            case TypeEnum.WatermelonGame:
            case TypeEnum.BugRaceGame:
            case TypeEnum.DogMinigame:
            case TypeEnum.HorseMinigame:
                return true;
            }

            return false;
        }

        public static bool IsContest(TypeEnum type)
        {
            // Relies on the contests being contiguous from ContestStart (1, CowContest) to
            // ContestEnd (5, CropContest), so a new contest must fall inside that range.
            return TypeEnum.ContestStart <= type && TypeEnum.ContestEnd >= type;
        }

        public static bool IsThanksGiving(TypeEnum type)
        {
            return TypeEnum.ThanksGiving == type;
        }

        /// <summary>
        /// Members after ContestEnd count up automatically from 5: Interaction is 6, Harvest 7, and
        /// ShootingGame 8 through HorseMinigame 12. Each alias shares its target's value, so a
        /// switch cannot list an alias and its target as separate cases.
        /// </summary>
        public enum TypeEnum
        {
            None = -1,
            ThanksGiving = 0,

            ContestStart = 1,
            CowContest = 1,
            SheepContest = 2,
            HenContest = 3,
            CookingContest = 4,
            CropContest = 5,
            ContestEnd = 5,

            Interaction,

            Harvest,
            ShootingGame,
            WatermelonGame,
            BugRaceGame,
            DogMinigame,
            HorseMinigame,

            // 別名.
            Thanksgiving = ThanksGiving,
            BugFight = BugRaceGame,    // 虫相撲
        };
    }
}
