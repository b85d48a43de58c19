/*
 * Maps each action identifier to the Animator state hash used to play it. The Id enum numbers the
 * actions from None = -1 upward. The private Hashes table is filled once, during static
 * initialization: each state name is hashed with Animator.StringToHash and keyed by its enum value
 * cast to int. GetHash casts an Id to that int and looks it up through SystemUtility.GetValue,
 * passing 0 as the fallback, so the string hashing happens only once per run. TRANSITION_DURATION
 * and ObjectId.GROUND are standalone shared values with no tie to the table.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Define
{
    /// <summary>
    /// Holds only static members and no instance state. The Hashes initializer runs no later than
    /// the first static member access, so a broken table entry, such as a repeated key, fails there
    /// as a TypeInitializationException rather than at the line that caused it.
    /// </summary>
    public static class Action
    {
        /// <summary>
        /// This is static readonly rather than const, so other assemblies read it at run time and
        /// pick up a changed value without being recompiled against it.
        /// </summary>
        public static readonly float TRANSITION_DURATION = 0.1f;

        /// <summary>
        /// アクションの対象の種類（Define.Object.TypeEnum）
        /// </summary>
        public static class ObjectId
        {
            /// <summary>
            /// A const enum value, so its value is compiled into every caller; this alias only
            /// gives action code a path to the ground type through Action.ObjectId.
            /// </summary>
            public const Define.Object.TypeEnum GROUND = Define.Object.TypeEnum.Ground;
        }

        /// <summary>
        /// The values are implicit, counting up from None = -1, so Idle = 0, Walk = 1 and so on.
        /// Inserting a member in the middle renumbers every member after it. The Hashes table casts
        /// at initialization and stays consistent, but any int saved or compared elsewhere would
        /// then name a different action.
        /// </summary>
        public enum Id
        {
            /// <summary>
            /// None has no entry in Hashes, so GetHash(None) depends entirely on the fallback 0
            /// passed to SystemUtility.GetValue.
            /// </summary>
            None = -1,

            // 基本動作.
            Idle,
            /// <summary>
            /// Tracing the implicit numbering: Idle = 0, Walk = 1, Run = 2, SitDown = 3, Sit = 4,
            /// StandUp = 5 and Talk = 6.
            /// </summary>
            Walk,
            Run,
            SitDown,
            Sit,
            StandUp,
            Talk,

            // 表情.
            Happy,
            /// <summary>
            /// The expression group runs Happy = 7 through Negative = 12.
            /// </summary>
            Angry,
            Sad,
            Surprise,
            Positive,
            Negative,

            /// <summary>
            /// Tiptoe = 13 stands alone between the expression group and the tool groups that start
            /// at AxeDown00 = 14.
            /// </summary>
            Tiptoe,

            // 斧振り下ろし.
            AxeDown00,
            /// <summary>
            /// Each tool group lists its four variants 00 to 03 in a row, so a variant index can be
            /// added to the 00 member. For example, AxeDown00 = 14 and AxeDown00 + 2 = 16 =
            /// AxeDown02.
            /// </summary>
            AxeDown01,
            AxeDown02,
            AxeDown03,

            // 斧振り下ろしチャージ.
            AxeDownCharge00,
            /// <summary>
            /// AxeDownCharge00 to AxeDownCharge03 are 18 to 21, exactly four past the matching
            /// AxeDown member. AxeDown01 = 15 pairs with AxeDownCharge01 = 19.
            /// </summary>
            AxeDownCharge01,
            AxeDownCharge02,
            AxeDownCharge03,

            // 斧振り下ろし終了.
            AxeDownEnd00,
            /// <summary>
            /// AxeDownEnd00 to AxeDownEnd03 are 22 to 25, eight past the matching AxeDown member.
            /// The axe-down swing is the only tool whose End group sits directly after its Charge
            /// group.
            /// </summary>
            AxeDownEnd01,
            AxeDownEnd02,
            AxeDownEnd03,

            // 斧振り.
            AxeSide00,
            /// <summary>
            /// AxeSide00 to AxeSide03 are 26 to 29, and the AxeSideCharge group follows at 30 to
            /// 33. AxeSideEnd is declared much further down, so no fixed offset reaches it from
            /// here.
            /// </summary>
            AxeSide01,
            AxeSide02,
            AxeSide03,

            // 斧振りチャージ.
            AxeSideCharge00,
            AxeSideCharge01,
            AxeSideCharge02,
            AxeSideCharge03,

            // 鍬.
            Hoe00,
            /// <summary>
            /// The Hoe, Hammer, Pickel, Sickle, Pour and Seed groups repeat the pattern of four
            /// base members followed by four Charge members. Hoe00 = 34 and HoeCharge00 = 38, so
            /// Hoe01 = 35 pairs with HoeCharge01 = 39.
            /// </summary>
            Hoe01,
            Hoe02,
            Hoe03,

            // 鍬チャージ.
            HoeCharge00,
            HoeCharge01,
            HoeCharge02,
            HoeCharge03,

            // ハンマー.
            Hammer00,
            /// <summary>
            /// Hammer00 = 42 and HammerCharge00 = 46.
            /// </summary>
            Hammer01,
            Hammer02,
            Hammer03,

            // ハンマーチャージ.
            HammerCharge00,
            HammerCharge01,
            HammerCharge02,
            HammerCharge03,

            // つるはし.
            Pickel00,
            /// <summary>
            /// Pickel00 = 50 and PickelCharge00 = 54. These are separate from the unnumbered Pickel
            /// and PickelCharge members declared later.
            /// </summary>
            Pickel01,
            Pickel02,
            Pickel03,

            // つるはしチャージ.
            PickelCharge00,
            PickelCharge01,
            PickelCharge02,
            PickelCharge03,

            // 鎌.
            Sickle00,
            /// <summary>
            /// Sickle00 = 58 and SickleCharge00 = 62.
            /// </summary>
            Sickle01,
            Sickle02,
            Sickle03,

            // 鎌チャージ.
            SickleCharge00,
            SickleCharge01,
            SickleCharge02,
            SickleCharge03,

            // 水やり.
            Pour00,
            /// <summary>
            /// Pour00 = 66 and PourCharge00 = 70.
            /// </summary>
            Pour01,
            Pour02,
            Pour03,

            // 水やりチャージ.
            PourCharge00,
            PourCharge01,
            PourCharge02,
            PourCharge03,

            // 栽培.
            Seed00,
            /// <summary>
            /// Seed00 = 74, and the SeedCharge group runs 78 to 81, closing the numbered tool
            /// block.
            /// </summary>
            Seed01,
            Seed02,
            Seed03,

            // 栽培チャージ
            SeedCharge00,
            SeedCharge01,
            SeedCharge02,
            SeedCharge03,

            // 搾乳
            Milk,
            /// <summary>
            /// Cut has no group comment of its own. By the count above, Milk = 82 and Cut = 83.
            /// </summary>
            Cut,

            // 釣り.
            Fish,
            /// <summary>
            /// The fishing states continue from Fish = 84, so FishIdle = 85. The related FishStart
            /// and FishEnd are declared much later, so the enum order does not follow the play
            /// order.
            /// </summary>
            FishIdle,
            FishIdleEnd,
            FishFight,
            FishFightEnd,
            Catch,

            /// <summary>
            /// ShowStart and ShowIdle sit apart from Show and ShowEnd, which are declared further
            /// down. Code that steps through a sequence must name each member rather than add
            /// offsets.
            /// </summary>
            ShowStart,
            ShowIdle,

            // 水を汲む.
            FillWater,

            // 震える.
            Shake,

            // 採取.
            Gather,
            /// <summary>
            /// The state name for GatherBack is "GatherBack" with a capital B, while most two-word
            /// names, such as "Gatherend", are lowercased after the first letter. StringToHash is
            /// case-sensitive, so each string must match the Animator state name exactly.
            /// </summary>
            GatherBack,

            // 運ぶ.
            Lift,
            /// <summary>
            /// BagIn and BagOut map to "Bagin" and "Bagout", so the casing in the table, not the
            /// enum spelling, decides the state that plays.
            /// </summary>
            BagIn,
            BagOut,

            // 落ちる.
            Fall,

            // 押す.
            Push,
            /// <summary>
            /// PushIdle maps to "Pushidle" but PushBack maps to "PushBack". The casing differs even
            /// inside one group.
            /// </summary>
            PushIdle,
            PushBack,

            // 後退する.
            WalkBack,

            // 物持ち歩き.
            LiftIdle,
            /// <summary>
            /// LiftIdle and LiftWalk are separate members from Lift, which is declared three
            /// members earlier in the carrying group.
            /// </summary>
            LiftWalk,

            // 掃く.
            Brush,

            /// <summary>
            /// PickelBound has no group comment and maps to "Pickelbound".
            /// </summary>
            PickelBound,

            // 置く.
            Put,

            /// <summary>
            /// Idle2 is a separate state from Idle and from Idle3, and each has its own hash entry.
            /// </summary>
            Idle2,

            // おやすみ.
            Sleep,
            /// <summary>
            /// Sleep, Sleeping and Wakeup are three separate states, and the enum alone does not
            /// tie them together in order.
            /// </summary>
            Sleeping,
            Wakeup,

            // 食べる
            Eat,

            // 居眠り.
            NapIn,
            /// <summary>
            /// NapIn, Nap and NapOut map to "Napin", "Nap" and "Napout".
            /// </summary>
            Nap,
            NapOut,

            Bell,

            // ブラッシング.
            Stroke,
            /// <summary>
            /// Stroke is declared before StrokeIn and StrokeOut. Their hashes are looked up one by
            /// one, so this order has no effect on playback.
            /// </summary>
            StrokeIn,
            StrokeOut,

            // 疲れモーション.
            Tired00,
            /// <summary>
            /// The Tired group is numbered 00 to 03 like the tool groups, but it has no Charge or
            /// End companions.
            /// </summary>
            Tired01,
            Tired02,
            Tired03,

            // 座ったままごはんを食べる.
            SitEat,

            // 騎乗.
            Ride,
            /// <summary>
            /// Every riding member carries the Ride prefix. Its state names are "Rideon",
            /// "Rideoff", "Riderun" and so on, separate from the plain Gallop, Jump and Strike
            /// states declared at the end of the enum.
            /// </summary>
            RideOn,
            RideOff,
            RideRun,
            RideWalk,
            RideFall,
            RideGallop,
            RideJump,
            RideStrike,

            // 射撃.
            Shoot,
            /// <summary>
            /// ShootStart, ShootIdle and ShootEnd follow Shoot in the enum and map to "Shootstart",
            /// "Shootidle" and "Shootend".
            /// </summary>
            ShootStart,
            ShootIdle,
            ShootEnd,

            // スイカ割り.
            SuikaSmash,
            /// <summary>
            /// In Hashes, SuikaWalk is listed before SuikaIdle, the reverse of the enum order.
            /// Entries are keyed by value, so their order in the initializer does not matter.
            /// </summary>
            SuikaSmashEnd,
            SuikaIdle,
            SuikaWalk,

            // 口笛.
            Whistle,

            // 働く.
            Work,

            // 斧終了.
            AxeSideEnd00,
            /// <summary>
            /// The AxeSideEnd group appears here, far from AxeSide. AxeSideEnd01 is reached by
            /// name, not by an offset from AxeSide01.
            /// </summary>
            AxeSideEnd01,
            AxeSideEnd02,
            AxeSideEnd03,

            // 鍬終了.
            HoeEnd00,
            /// <summary>
            /// The HoeEnd, HammerEnd and SickleEnd groups follow the same 00 to 03 layout. The
            /// Pickel, Pour and Seed groups have no End group.
            /// </summary>
            HoeEnd01,
            HoeEnd02,
            HoeEnd03,

            // ハンマー終了.
            HammerEnd00,
            HammerEnd01,
            HammerEnd02,
            HammerEnd03,

            // 鎌終了.
            SickleEnd00,
            SickleEnd01,
            SickleEnd02,
            SickleEnd03,

            // ヘリコプター.
            Copter,

            // テレビを見る.
            TimeTV,

            // 見上げる.
            Lookup,

            // 倒れた.
            Fallen,

            // 起き上がり.
            Rise,

            // ポケットに手
            Pocket,

            // もぞもぞ.
            PocketMess,

            /// <summary>
            /// Show and ShowEnd map to "Show" and "Showend", which are separate states from
            /// "Showstart" and "Showidle".
            /// </summary>
            Show,
            ShowEnd,

            // 地べた座り.
            SitGround,
            /// <summary>
            /// SitGround, SitGroundStart and SitGroundEnd are listed with the looping state first.
            /// Each still has its own hash entry.
            /// </summary>
            SitGroundStart,
            SitGroundEnd,

            Hide,

            // うずくまる.
            Quail,

            Blow,

            // パンチ.
            Punch,

            // 料理する.
            Cook,

            // 応援する.
            Cheer,

            Bag,

            // 本を読む.
            Book,

            BookRun,

            CannonEnd,
            /// <summary>
            /// The cannon members are declared End, Idle, Start, which is the reverse of play
            /// order. Any stepping logic has to name them explicitly.
            /// </summary>
            CannonIdle,
            CannonStart,

            Cast,

            // 咳.
            Cough,

            FallEnd,
            /// <summary>
            /// FallEnd is declared before FallStart. Both are separate from Fall and from Fallen.
            /// </summary>
            FallStart,

            FishEnd,
            FishStart,

            // バタバタする.
            Flop,
            FlopEnd,

            // 収穫.
            GatherEnd,

            // 渡す.
            Give,

            // コップ.
            Glass,

            Hand,

            // 鍬.
            Hoe,
            /// <summary>
            /// The unnumbered Hoe, HoeCharge and HoeEnd map to "Hoe", "Hoecharge" and "Hoeend".
            /// These are separate states from the numbered Hoe00 to Hoe03 variants and their
            /// groups.
            /// </summary>
            HoeCharge,
            HoeEnd,

            Hold,
            HoldEnd,
            HoldStart,

            // 抱く.
            Hug,
            HugEnd,
            HugStart,

            Idle3,

            // アイテム持ち.
            ItemIdle,

            Letter,

            Mic,

            Openhands,

            // つるはし.
            Pickel,
            /// <summary>
            /// PickelCharge maps to "PickelCharge" with a capital C, while PickelCharge00 maps to
            /// "Pickelcharge00". Any new variant has to copy the exact casing of its Animator
            /// state.
            /// </summary>
            PickelCharge,

            // 水を注ぐ.
            Pour,
            /// <summary>
            /// Pour and PourCharge map to "Pour" and "PourCharge". PourCharge keeps the capital C,
            /// like PickelCharge and SeedCharge.
            /// </summary>
            PourCharge,

            // リングを外す.
            RingOff,

            // 擦る.
            Rub,

            // 栽培.
            Seed,
            /// <summary>
            /// Seed and SeedCharge map to "Seed" and "SeedCharge". They are independent of the
            /// numbered Seed and SeedCharge groups.
            /// </summary>
            SeedCharge,

            // 肩を落とす.
            ShoulderStart,

            // もたれ.
            Slouch,

            // あやとり.
            Stringfigure,

            // 考え始める.
            ThinkStart,

            // 考える.
            Think,

            // 考え終わり.
            ThinkEnd,

            // 叫び始める.
            CryStart,

            // 叫ぶ.
            Cry,

            // 叫びやめる.
            CryEnd,

            // モデル.
            PoseOff,
            /// <summary>
            /// PoseOff and Posing map to "Poseoff" and "Posing".
            /// </summary>
            Posing,

            Stage,

            // もぐもぐ.
            Sandwich,

            Snatch,

            // にらむ.
            Hate,

            // 引っ張る.
            PullStart,
            /// <summary>
            /// PullStart, Pull and PullEnd are declared in play order. That is not the case for the
            /// Cannon or Fall members.
            /// </summary>
            Pull,
            PullEnd,

            Guts,

            // 興奮.
            Excite,

            // 寝転がる.
            Bed,

            ShoulderEnd,
            /// <summary>
            /// ShoulderEnd and Shoulder are declared here, while ShoulderStart is declared much
            /// earlier. The three are linked only by name.
            /// </summary>
            Shoulder,

            // 足踏み.
            Step,

            // リングを付ける.
            RingOn,
            /// <summary>
            /// RingOn and Ring are declared here, apart from RingOff. They map to "Ringon" and
            /// "Ring".
            /// </summary>
            Ring,

            Break,
            /// <summary>
            /// Break_L and Break_R map to "Break_l" and "Break_r". The suffix is lowercased in the
            /// state name, even though it is uppercase in the enum.
            /// </summary>
            Break_L,
            Break_R,

            // 飛ぶ.
            Fly,

            // 取る.
            Get,

            /// <summary>
            /// Gallop, Jump and Strike are separate states from RideGallop, RideJump and
            /// RideStrike, each with its own hash.
            /// </summary>
            Gallop,

            Jump,

            Strike,

            // 掘る.
            Dig,
            // 前から抱き上げる.
            GatherFront,
            // 放り投げて持ち上げる.
            LoitpiToss,
        }

        /// <summary>
        /// Keys are enum values cast to int, and values are Animator.StringToHash of the state
        /// name. The collection initializer calls Add, so a repeated key throws during static
        /// initialization. A new enum member with no entry here is not an error at that point:
        /// GetHash simply hands it the fallback 0.
        /// </summary>
        private static readonly Dictionary<int, int> Hashes = new Dictionary<int, int>{
            { (int)Id.Idle, Animator.StringToHash("Idle") },
            { (int)Id.Walk, Animator.StringToHash("Walk") },
            { (int)Id.Run, Animator.StringToHash("Run") },
            { (int)Id.SitDown, Animator.StringToHash("Sitdown") },
            { (int)Id.Sit, Animator.StringToHash("Sit") },
            { (int)Id.StandUp, Animator.StringToHash("Standup") },
            { (int)Id.Talk, Animator.StringToHash("Talk") },
            { (int)Id.Happy, Animator.StringToHash("Happy") },
            { (int)Id.Angry, Animator.StringToHash("Angry") },
            { (int)Id.Sad, Animator.StringToHash("Sad") },
            { (int)Id.Surprise, Animator.StringToHash("Surprise") },
            { (int)Id.Positive, Animator.StringToHash("Positive") },
            { (int)Id.Negative, Animator.StringToHash("Negative") },
            { (int)Id.Tiptoe, Animator.StringToHash("Tiptoe") },
            { (int)Id.AxeDown00, Animator.StringToHash("Axedown00") },
            { (int)Id.AxeDown01, Animator.StringToHash("Axedown01") },
            { (int)Id.AxeDown02, Animator.StringToHash("Axedown02") },
            { (int)Id.AxeDown03, Animator.StringToHash("Axedown03") },
            { (int)Id.AxeDownCharge00, Animator.StringToHash("Axedowncharge00") },
            { (int)Id.AxeDownCharge01, Animator.StringToHash("Axedowncharge01") },
            { (int)Id.AxeDownCharge02, Animator.StringToHash("Axedowncharge02") },
            { (int)Id.AxeDownCharge03, Animator.StringToHash("Axedowncharge03") },
            { (int)Id.AxeDownEnd00, Animator.StringToHash("Axedownend00") },
            { (int)Id.AxeDownEnd01, Animator.StringToHash("Axedownend01") },
            { (int)Id.AxeDownEnd02, Animator.StringToHash("Axedownend02") },
            { (int)Id.AxeDownEnd03, Animator.StringToHash("Axedownend03") },
            { (int)Id.AxeSide00, Animator.StringToHash("Axeside00") },
            { (int)Id.AxeSide01, Animator.StringToHash("Axeside01") },
            { (int)Id.AxeSide02, Animator.StringToHash("Axeside02") },
            { (int)Id.AxeSide03, Animator.StringToHash("Axeside03") },
            { (int)Id.AxeSideCharge00, Animator.StringToHash("Axesidecharge00") },
            { (int)Id.AxeSideCharge01, Animator.StringToHash("Axesidecharge01") },
            { (int)Id.AxeSideCharge02, Animator.StringToHash("Axesidecharge02") },
            { (int)Id.AxeSideCharge03, Animator.StringToHash("Axesidecharge03") },
            { (int)Id.Hoe00, Animator.StringToHash("Hoe00") },
            { (int)Id.Hoe01, Animator.StringToHash("Hoe01") },
            { (int)Id.Hoe02, Animator.StringToHash("Hoe02") },
            { (int)Id.Hoe03, Animator.StringToHash("Hoe03") },
            { (int)Id.HoeCharge00, Animator.StringToHash("Hoecharge00") },
            { (int)Id.HoeCharge01, Animator.StringToHash("Hoecharge01") },
            { (int)Id.HoeCharge02, Animator.StringToHash("Hoecharge02") },
            { (int)Id.HoeCharge03, Animator.StringToHash("Hoecharge03") },
            { (int)Id.Hammer00, Animator.StringToHash("Hammer00") },
            { (int)Id.Hammer01, Animator.StringToHash("Hammer01") },
            { (int)Id.Hammer02, Animator.StringToHash("Hammer02") },
            { (int)Id.Hammer03, Animator.StringToHash("Hammer03") },
            { (int)Id.HammerCharge00, Animator.StringToHash("Hammercharge00") },
            { (int)Id.HammerCharge01, Animator.StringToHash("Hammercharge01") },
            { (int)Id.HammerCharge02, Animator.StringToHash("Hammercharge02") },
            { (int)Id.HammerCharge03, Animator.StringToHash("Hammercharge03") },
            { (int)Id.Pickel00, Animator.StringToHash("Pickel00") },
            { (int)Id.Pickel01, Animator.StringToHash("Pickel01") },
            { (int)Id.Pickel02, Animator.StringToHash("Pickel02") },
            { (int)Id.Pickel03, Animator.StringToHash("Pickel03") },
            { (int)Id.PickelCharge00, Animator.StringToHash("Pickelcharge00") },
            { (int)Id.PickelCharge01, Animator.StringToHash("Pickelcharge01") },
            { (int)Id.PickelCharge02, Animator.StringToHash("Pickelcharge02") },
            { (int)Id.PickelCharge03, Animator.StringToHash("Pickelcharge03") },
            { (int)Id.Sickle00, Animator.StringToHash("Sickle00") },
            { (int)Id.Sickle01, Animator.StringToHash("Sickle01") },
            { (int)Id.Sickle02, Animator.StringToHash("Sickle02") },
            { (int)Id.Sickle03, Animator.StringToHash("Sickle03") },
            { (int)Id.SickleCharge00, Animator.StringToHash("Sicklecharge00") },
            { (int)Id.SickleCharge01, Animator.StringToHash("Sicklecharge01") },
            { (int)Id.SickleCharge02, Animator.StringToHash("Sicklecharge02") },
            { (int)Id.SickleCharge03, Animator.StringToHash("Sicklecharge03") },
            { (int)Id.Pour00, Animator.StringToHash("Pour00") },
            { (int)Id.Pour01, Animator.StringToHash("Pour01") },
            { (int)Id.Pour02, Animator.StringToHash("Pour02") },
            { (int)Id.Pour03, Animator.StringToHash("Pour03") },
            { (int)Id.PourCharge00, Animator.StringToHash("Pourcharge00") },
            { (int)Id.PourCharge01, Animator.StringToHash("Pourcharge01") },
            { (int)Id.PourCharge02, Animator.StringToHash("Pourcharge02") },
            { (int)Id.PourCharge03, Animator.StringToHash("Pourcharge03") },
            { (int)Id.Seed00, Animator.StringToHash("Seed00") },
            { (int)Id.Seed01, Animator.StringToHash("Seed01") },
            { (int)Id.Seed02, Animator.StringToHash("Seed02") },
            { (int)Id.Seed03, Animator.StringToHash("Seed03") },
            { (int)Id.SeedCharge00, Animator.StringToHash("Seedcharge00") },
            { (int)Id.SeedCharge01, Animator.StringToHash("Seedcharge01") },
            { (int)Id.SeedCharge02, Animator.StringToHash("Seedcharge02") },
            { (int)Id.SeedCharge03, Animator.StringToHash("Seedcharge03") },
            { (int)Id.Milk, Animator.StringToHash("Milk") },
            { (int)Id.Cut, Animator.StringToHash("Cut") },
            { (int)Id.Fish, Animator.StringToHash("Fish") },
            { (int)Id.FishIdle, Animator.StringToHash("Fishidle") },
            { (int)Id.FishIdleEnd, Animator.StringToHash("Fishidleend") },
            { (int)Id.FishFight, Animator.StringToHash("Fishfight") },
            { (int)Id.FishFightEnd, Animator.StringToHash("Fishfightend") },
            { (int)Id.Catch, Animator.StringToHash("Catch") },
            { (int)Id.ShowStart, Animator.StringToHash("Showstart") },
            { (int)Id.ShowIdle, Animator.StringToHash("Showidle") },
            { (int)Id.FillWater, Animator.StringToHash("Fillwater") },
            { (int)Id.Shake, Animator.StringToHash("Shake") },
            { (int)Id.Gather, Animator.StringToHash("Gather") },
            { (int)Id.GatherBack, Animator.StringToHash("GatherBack") },
            { (int)Id.Lift, Animator.StringToHash("Lift") },
            { (int)Id.BagIn, Animator.StringToHash("Bagin") },
            { (int)Id.BagOut, Animator.StringToHash("Bagout") },
            { (int)Id.Fall, Animator.StringToHash("Fall") },
            { (int)Id.Push, Animator.StringToHash("Push") },
            { (int)Id.PushIdle, Animator.StringToHash("Pushidle") },
            { (int)Id.PushBack, Animator.StringToHash("PushBack") },
            { (int)Id.WalkBack, Animator.StringToHash("WalkBack") },
            { (int)Id.LiftIdle, Animator.StringToHash("Liftidle") },
            { (int)Id.LiftWalk, Animator.StringToHash("Liftwalk") },
            { (int)Id.Brush, Animator.StringToHash("Brush") },
            { (int)Id.PickelBound, Animator.StringToHash("Pickelbound") },
            { (int)Id.Put, Animator.StringToHash("Put") },
            { (int)Id.Idle2, Animator.StringToHash("Idle2") },
            { (int)Id.Sleep, Animator.StringToHash("Sleep") },
            { (int)Id.Sleeping, Animator.StringToHash("Sleeping") },
            { (int)Id.Wakeup, Animator.StringToHash("Wakeup") },
            { (int)Id.Eat, Animator.StringToHash("Eat") },
            { (int)Id.NapIn, Animator.StringToHash("Napin") },
            { (int)Id.Nap, Animator.StringToHash("Nap") },
            { (int)Id.NapOut, Animator.StringToHash("Napout") },
            { (int)Id.Bell, Animator.StringToHash("Bell") },
            { (int)Id.Stroke, Animator.StringToHash("Stroke") },
            { (int)Id.StrokeIn, Animator.StringToHash("Strokein") },
            { (int)Id.StrokeOut, Animator.StringToHash("Strokeout") },
            { (int)Id.Tired00, Animator.StringToHash("Tired00") },
            { (int)Id.Tired01, Animator.StringToHash("Tired01") },
            { (int)Id.Tired02, Animator.StringToHash("Tired02") },
            { (int)Id.Tired03, Animator.StringToHash("Tired03") },
            { (int)Id.SitEat, Animator.StringToHash("Siteat") },
            { (int)Id.Ride, Animator.StringToHash("Ride") },
            { (int)Id.RideOn, Animator.StringToHash("Rideon") },
            { (int)Id.RideOff, Animator.StringToHash("Rideoff") },
            { (int)Id.RideRun, Animator.StringToHash("Riderun") },
            { (int)Id.RideWalk, Animator.StringToHash("Ridewalk") },
            { (int)Id.RideFall, Animator.StringToHash("Ridefall") },
            { (int)Id.RideGallop, Animator.StringToHash("Ridegallop") },
            { (int)Id.RideJump, Animator.StringToHash("Ridejump") },
            { (int)Id.RideStrike, Animator.StringToHash("Ridestrike") },
            { (int)Id.Shoot, Animator.StringToHash("Shoot") },
            { (int)Id.ShootStart, Animator.StringToHash("Shootstart") },
            { (int)Id.ShootIdle, Animator.StringToHash("Shootidle") },
            { (int)Id.ShootEnd, Animator.StringToHash("Shootend") },
            { (int)Id.SuikaSmash, Animator.StringToHash("Suikasmash") },
            { (int)Id.SuikaSmashEnd, Animator.StringToHash("Suikasmashend") },
            { (int)Id.SuikaWalk, Animator.StringToHash("Suikawalk") },
            { (int)Id.SuikaIdle, Animator.StringToHash("Suikaidle") },
            { (int)Id.Whistle, Animator.StringToHash("Whistle") },
            { (int)Id.Work, Animator.StringToHash("Work") },
            { (int)Id.AxeSideEnd00, Animator.StringToHash("Axesideend00") },
            { (int)Id.AxeSideEnd01, Animator.StringToHash("Axesideend01") },
            { (int)Id.AxeSideEnd02, Animator.StringToHash("Axesideend02") },
            { (int)Id.AxeSideEnd03, Animator.StringToHash("Axesideend03") },
            { (int)Id.HoeEnd00, Animator.StringToHash("Hoeend00") },
            { (int)Id.HoeEnd01, Animator.StringToHash("Hoeend01") },
            { (int)Id.HoeEnd02, Animator.StringToHash("Hoeend02") },
            { (int)Id.HoeEnd03, Animator.StringToHash("Hoeend03") },
            { (int)Id.HammerEnd00, Animator.StringToHash("Hammerend00") },
            { (int)Id.HammerEnd01, Animator.StringToHash("Hammerend01") },
            { (int)Id.HammerEnd02, Animator.StringToHash("Hammerend02") },
            { (int)Id.HammerEnd03, Animator.StringToHash("Hammerend03") },
            { (int)Id.SickleEnd00, Animator.StringToHash("Sickleend00") },
            { (int)Id.SickleEnd01, Animator.StringToHash("Sickleend01") },
            { (int)Id.SickleEnd02, Animator.StringToHash("Sickleend02") },
            { (int)Id.SickleEnd03, Animator.StringToHash("Sickleend03") },
            { (int)Id.Copter, Animator.StringToHash("Copter") },
            { (int)Id.TimeTV, Animator.StringToHash("Timetv") },
            { (int)Id.Lookup, Animator.StringToHash("Lookup") },
            { (int)Id.Fallen, Animator.StringToHash("Fallen") },
            { (int)Id.Rise, Animator.StringToHash("Rise") },
            { (int)Id.Pocket, Animator.StringToHash("Pocket") },
            { (int)Id.PocketMess, Animator.StringToHash("Pocketmess") },
            { (int)Id.Show, Animator.StringToHash("Show") },
            { (int)Id.ShowEnd, Animator.StringToHash("Showend") },
            { (int)Id.SitGround, Animator.StringToHash("Sitground") },
            { (int)Id.SitGroundStart, Animator.StringToHash("Sitgroundstart") },
            { (int)Id.SitGroundEnd, Animator.StringToHash("Sitgroundend") },
            { (int)Id.Hide, Animator.StringToHash("Hide") },
            { (int)Id.Quail, Animator.StringToHash("Quail") },
            { (int)Id.Blow, Animator.StringToHash("Blow") },
            { (int)Id.Punch, Animator.StringToHash("Punch") },
            { (int)Id.Cook, Animator.StringToHash("Cook") },
            { (int)Id.Cheer, Animator.StringToHash("Cheer") },
            { (int)Id.Bag, Animator.StringToHash("Bag") },
            { (int)Id.Book, Animator.StringToHash("Book") },
            { (int)Id.BookRun, Animator.StringToHash("Bookrun") },
            { (int)Id.CannonEnd, Animator.StringToHash("Cannonend") },
            { (int)Id.CannonIdle, Animator.StringToHash("Cannonidle") },
            { (int)Id.CannonStart, Animator.StringToHash("Cannonstart") },
            { (int)Id.Cast, Animator.StringToHash("Cast") },
            { (int)Id.Cough, Animator.StringToHash("Cough") },
            { (int)Id.FallEnd, Animator.StringToHash("Fallend") },
            { (int)Id.FallStart, Animator.StringToHash("Fallstart") },
            { (int)Id.FishEnd, Animator.StringToHash("Fishend") },
            { (int)Id.FishStart, Animator.StringToHash("Fishstart") },
            { (int)Id.Flop, Animator.StringToHash("Flop") },
            { (int)Id.FlopEnd, Animator.StringToHash("Flopend") },
            { (int)Id.GatherEnd, Animator.StringToHash("Gatherend") },
            { (int)Id.Give, Animator.StringToHash("Give") },
            { (int)Id.Glass, Animator.StringToHash("Glass") },
            { (int)Id.Hand, Animator.StringToHash("Hand") },
            { (int)Id.Hoe, Animator.StringToHash("Hoe") },
            { (int)Id.HoeCharge, Animator.StringToHash("Hoecharge") },
            { (int)Id.HoeEnd, Animator.StringToHash("Hoeend") },
            { (int)Id.Hold, Animator.StringToHash("Hold") },
            { (int)Id.HoldEnd, Animator.StringToHash("Holdend") },
            { (int)Id.HoldStart, Animator.StringToHash("Holdstart") },
            { (int)Id.Hug, Animator.StringToHash("Hug") },
            { (int)Id.HugEnd, Animator.StringToHash("Hugend") },
            { (int)Id.HugStart, Animator.StringToHash("Hugstart") },
            { (int)Id.Idle3, Animator.StringToHash("Idle3") },
            { (int)Id.ItemIdle, Animator.StringToHash("Itemidle") },
            { (int)Id.Letter, Animator.StringToHash("Letter") },
            { (int)Id.Mic, Animator.StringToHash("Mic") },
            { (int)Id.Openhands, Animator.StringToHash("Openhands") },
            { (int)Id.Pickel, Animator.StringToHash("Pickel") },
            { (int)Id.PickelCharge, Animator.StringToHash("PickelCharge") },
            { (int)Id.Pour, Animator.StringToHash("Pour") },
            { (int)Id.PourCharge, Animator.StringToHash("PourCharge") },
            { (int)Id.RingOff, Animator.StringToHash("Ringoff") },
            { (int)Id.Rub, Animator.StringToHash("Rub") },
            { (int)Id.Seed, Animator.StringToHash("Seed") },
            { (int)Id.SeedCharge, Animator.StringToHash("SeedCharge") },
            { (int)Id.ShoulderStart, Animator.StringToHash("Shoulderstart") },
            { (int)Id.Slouch, Animator.StringToHash("Slouch") },
            { (int)Id.Stringfigure, Animator.StringToHash("Stringfigure") },
            { (int)Id.ThinkStart, Animator.StringToHash("Thinkstart") },
            { (int)Id.Think, Animator.StringToHash("Think") },
            { (int)Id.ThinkEnd, Animator.StringToHash("Thinkend") },
            { (int)Id.CryStart, Animator.StringToHash("Crystart") },
            { (int)Id.Cry, Animator.StringToHash("Cry") },
            { (int)Id.CryEnd, Animator.StringToHash("Cryend") },
            { (int)Id.PoseOff, Animator.StringToHash("Poseoff") },
            { (int)Id.Posing, Animator.StringToHash("Posing") },
            { (int)Id.Stage, Animator.StringToHash("Stage") },
            { (int)Id.Sandwich, Animator.StringToHash("Sandwich") },
            { (int)Id.Snatch, Animator.StringToHash("Snatch") },
            { (int)Id.Hate, Animator.StringToHash("Hate") },
            { (int)Id.PullStart, Animator.StringToHash("Pullstart") },
            { (int)Id.Pull, Animator.StringToHash("Pull") },
            { (int)Id.PullEnd, Animator.StringToHash("Pullend") },
            { (int)Id.Guts, Animator.StringToHash("Guts") },
            { (int)Id.Excite, Animator.StringToHash("Excite") },
            { (int)Id.Bed, Animator.StringToHash("Bed") },
            { (int)Id.ShoulderEnd, Animator.StringToHash("Shoulderend") },
            { (int)Id.Shoulder, Animator.StringToHash("Shoulder") },
            { (int)Id.Step, Animator.StringToHash("Step") },
            { (int)Id.RingOn, Animator.StringToHash("Ringon") },
            { (int)Id.Ring, Animator.StringToHash("Ring") },
            { (int)Id.Break, Animator.StringToHash("Break") },
            { (int)Id.Break_L, Animator.StringToHash("Break_l") },
            { (int)Id.Break_R, Animator.StringToHash("Break_r") },
            { (int)Id.Fly, Animator.StringToHash("Fly") },
            { (int)Id.Get, Animator.StringToHash("Get") },
            { (int)Id.Gallop, Animator.StringToHash("Gallop") },
            { (int)Id.Jump, Animator.StringToHash("Jump") },
            { (int)Id.Strike, Animator.StringToHash("Strike") },
            { (int)Id.Dig, Animator.StringToHash("Dig") },
            { (int)Id.GatherFront, Animator.StringToHash("Gatherfront") },
            { (int)Id.LoitpiToss, Animator.StringToHash("Loitpitoss") },
        };

        /// <summary>
        /// Converts the action to its int key and looks it up in Hashes. For example, Walk becomes
        /// key 1 and returns the hash of "Walk".
        /// </summary>
        public static int GetHash(Id action_id)
        {
            // The third argument, 0, is the value passed for keys absent from Hashes. This covers
            // None, so the result is meaningful only when the action has an entry in the table.
            return SystemUtility.GetValue(Hashes, (int)action_id, 0);
        }
    }
}
