/*
 * Holds the game calendar's fixed numbers and lookup tables: clock and calendar limits, minute
 * counts for an hour, day, season and year, and a per-season table of begin and end times for each
 * of seven day zones. Each zone class stores four parallel tables keyed by the season's int value.
 * Its four getters each read one of those tables through SystemUtility.GetValue, so a caller
 * combines begin hour, begin minute, end hour and end minute at the same index into one time
 * range. The season and weekday enums close the file, and SeasonBitEnum gives each season one bit
 * for masks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Define{
    /// <summary>
    /// Inside namespace Define, the name Time resolves to this class ahead of UnityEngine.Time from
    /// the using directive, so code in Define that needs Unity's clock has to qualify it.
    /// </summary>
    public static class Time{
        /// <summary>
        /// 季節の別名（SeasonEnum）
        /// </summary>
        public static class Season
        {
            /// <summary>
            /// Unlike the static readonly values below, this is a const, so it can be used in a
            /// switch case label or as a default parameter value.
            /// </summary>
            public const SeasonEnum Spring = SeasonEnum.Spring;
        }

        #region private readonly variable : readonly変数
        //1日の時間
        public static readonly int MAX_DAYS = 31;//日数
        /// <summary>
        /// These limits feed the CALC_ values below, and static field initializers run in text
        /// order, so the limits must stay declared above them or the products would be built from
        /// zeros. Worked through, an hour is 60 minutes, a day 60*24 = 1440, a season 1440*30 =
        /// 43200 and a year 43200*4 = 172800.
        /// </summary>
        public static readonly int MAX_MINUTES = 60;//分
        public static readonly int MAX_HOURS = 24;//時間
        public static readonly int MAX_YEARS = 99;//年

        //ゾーンごとの時間
        public static readonly int MORNING   = 06;//朝
        /// <summary>
        /// These single hours are fixed and do not vary by season, nor are they read from the Zone
        /// tables; NOON is 12 even though summer's Noon zone begins at 10.
        /// </summary>
        public static readonly int LATE_MORNING = 9;
        public static readonly int NOON      = 12;//昼
        public static readonly int LATE_NIGHT   = 21;//夜
        public static readonly int MIDNIGHT  = 0;
        public static readonly int DAWN = 3;

        public static readonly float TICK_INTERVAL = 1.0f;//テック間隔（単位：分)

        public static readonly int BEGINNING_OF_THE_MONTH = 7;//月初め
        public static readonly int MIDDLE_OF_THE_MONTH    = 24;//月中
        /// <summary>
        /// Read together with END_DAY_MINUTES as the clock time 05:59.
        /// </summary>
        public static readonly int END_DAY_HOUR = 5;
        public static readonly int END_DAY_MINUTES = 59;
        #region const variable 
        //1時間計算
        public static readonly int CALC_HOUR_MINUTES = MAX_MINUTES;
        //1日計算
        public static readonly int CALC_DAY_MINUTES = MAX_MINUTES * MAX_HOURS;
        //季節計算
        public static readonly int CALC_SEASON_MINUTES = MAX_MINUTES * MAX_HOURS * (MAX_DAYS-1);
        //年計算
        public static readonly int CALC_YEAR_MINUTES = MAX_MINUTES * MAX_HOURS*(MAX_DAYS-1)*4;//dayが31しかないため（MAX_DAYS-1）

        public static readonly int FORCE_CHANGE_TIME_YEAR = 1;
        #endregion
        
        public static readonly int MAX_PLAY_TIME = 3599940;
                        
        #endregion

        #region each Zone
        /// <summary>
        /// ゾーンごとの管理クラス.
        /// </summary>
        public static class Zone
        {
            /// <summary>
            /// Numbered in the same order as the zone classes below, Sunrise = 0 through LateNight
            /// = 6, which is their clock order starting from sunrise; None = -1 lies outside that
            /// range.
            /// </summary>
            public enum TypeEnum
            {
                Sunrise,
                Morning,
                Noon,
                Evening,
                Sunset,
                Night,
                LateNight,

                None = -1,
            };
            
            /// <summary>
            /// For a given season, the arrays in all four tables of a zone have the same length,
            /// and entry i is one range from BeginHours[i]:BeginMinutes[i] to
            /// EndHours[i]:EndMinutes[i]. The end is inclusive: spring Sunrise runs 05:00 to 05:29
            /// and spring Morning starts at 05:30.
            /// </summary>
            public static class Sunrise
            {
                private static readonly Dictionary<int, int[]> BeginHours = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{05 }},
                    {(int)SeasonEnum.Summer, new int[]{04}},
                    {(int)SeasonEnum.Autumn, new int[]{05 }},
                    {(int)SeasonEnum.Winter, new int[]{06 }},
                };

                private static readonly Dictionary<int, int[]> BeginMinutes = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{ 0 } },
                    {(int)SeasonEnum.Summer, new int[]{ 30 } },
                    {(int)SeasonEnum.Autumn, new int[]{ 0 } },
                    {(int)SeasonEnum.Winter, new int[]{ 30} },

                };

                private static readonly Dictionary<int, int[]> EndHours = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{05 }},
                    {(int)SeasonEnum.Summer, new int[]{04 }},
                    {(int)SeasonEnum.Autumn, new int[]{05 }},
                    {(int)SeasonEnum.Winter, new int[]{06 }},
                };

                private static readonly Dictionary<int, int[]> EndMinutes = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{ 29 } },
                    {(int)SeasonEnum.Summer, new int[]{59 }},
                    {(int)SeasonEnum.Autumn, new int[]{29 } },
                    {(int)SeasonEnum.Winter, new int[]{ 59 } },

                };
                /// <summary>
                /// The four getters take the same season, and their results line up by index; each
                /// passes the season as its int key to SystemUtility.GetValue.
                /// </summary>
                public static int[] GetBeginHours(SeasonEnum season)
                {
                    return SystemUtility.GetValue(BeginHours, (int)season);
                }
                public static int[] GetBeginMinutes(SeasonEnum season)
                {
                    return SystemUtility.GetValue(BeginMinutes, (int)season);
                }
                public static int[] GetEndHours(SeasonEnum season)
                {
                    return SystemUtility.GetValue(EndHours, (int)season);
                }
                public static int[] GetEndMinutes(SeasonEnum season)
                {
                    return SystemUtility.GetValue(EndMinutes, (int)season);
                }

            }
            /// <summary>
            /// Spring, summer and autumn have two ranges here: spring gives 05:30–05:59 plus
            /// 06:00–11:59, which together run 05:30 to 11:59. Summer's second range ends at 09:59,
            /// where summer Noon begins. Winter has a single range, 07:00–11:59.
            /// </summary>
            public static class Morning
            {
                private static readonly Dictionary<int, int[]> BeginHours = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{05,06}},
                    {(int)SeasonEnum.Summer, new int[]{05,06}},
                    {(int)SeasonEnum.Autumn, new int[]{05,06}},
                    {(int)SeasonEnum.Winter, new int[]{07 }},
                };

                private static readonly Dictionary<int, int[]> BeginMinutes = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{ 30,0 } },
                    {(int)SeasonEnum.Summer, new int[]{0,00 } },
                    {(int)SeasonEnum.Autumn, new int[]{ 30,0 } },
                    {(int)SeasonEnum.Winter, new int[]{ 0} },

                };

                private static readonly Dictionary<int, int[]> EndHours = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{ 05,11 }},
                    {(int)SeasonEnum.Summer, new int[]{05,09 }},
                    {(int)SeasonEnum.Autumn, new int[]{ 05,11 }},
                    {(int)SeasonEnum.Winter, new int[]{11}},
                };

                private static readonly Dictionary<int, int[]> EndMinutes = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{ 59 ,59} },
                    {(int)SeasonEnum.Summer, new int[]{59 ,59}},
                    {(int)SeasonEnum.Autumn, new int[]{59,59 } },
                    {(int)SeasonEnum.Winter, new int[]{ 59 } },

                };
                public static int[] GetBeginHours(SeasonEnum season)
                {
                    return SystemUtility.GetValue(BeginHours, (int)season);
                }
                public static int[] GetBeginMinutes(SeasonEnum season)
                {
                    return SystemUtility.GetValue(BeginMinutes, (int)season);
                }
                public static int[] GetEndHours(SeasonEnum season)
                {
                    return SystemUtility.GetValue(EndHours, (int)season);
                }
                public static int[] GetEndMinutes(SeasonEnum season)
                {
                    return SystemUtility.GetValue(EndMinutes, (int)season);
                }

            }
            /// <summary>
            /// Noon's length varies most by season: summer runs 10:00–17:59, while winter stops at
            /// 16:29 so that winter Evening can start at 16:30.
            /// </summary>
            public static class Noon
            {
                private static readonly Dictionary<int, int[]> BeginHours = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{12 }},
                    {(int)SeasonEnum.Summer, new int[]{10}},
                    {(int)SeasonEnum.Autumn, new int[]{12 }},
                    {(int)SeasonEnum.Winter, new int[]{12 }},
                };

                private static readonly Dictionary<int, int[]> BeginMinutes = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{ 0 } },
                    {(int)SeasonEnum.Summer, new int[]{ 0 } },
                    {(int)SeasonEnum.Autumn, new int[]{ 0 } },
                    {(int)SeasonEnum.Winter, new int[]{ 0} },

                };

                private static readonly Dictionary<int, int[]> EndHours = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{16 }},
                    {(int)SeasonEnum.Summer, new int[]{17}},
                    {(int)SeasonEnum.Autumn, new int[]{16 }},
                    {(int)SeasonEnum.Winter, new int[]{16}},
                };

                private static readonly Dictionary<int, int[]> EndMinutes = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{ 59 } },
                    {(int)SeasonEnum.Summer, new int[]{59 }},
                    {(int)SeasonEnum.Autumn, new int[]{59 } },
                    {(int)SeasonEnum.Winter, new int[]{ 29} },

                };
                public static int[] GetBeginHours(SeasonEnum season)
                {
                    return SystemUtility.GetValue(BeginHours, (int)season);
                }
                public static int[] GetBeginMinutes(SeasonEnum season)
                {
                    return SystemUtility.GetValue(BeginMinutes, (int)season);
                }
                public static int[] GetEndHours(SeasonEnum season)
                {
                    return SystemUtility.GetValue(EndHours, (int)season);
                }
                public static int[] GetEndMinutes(SeasonEnum season)
                {
                    return SystemUtility.GetValue(EndMinutes, (int)season);
                }

            }
            /// <summary>
            /// Evening spans one hour in each season: 17:00–17:59 in spring and autumn, 18:00–18:59
            /// in summer and 16:30–17:29 in winter.
            /// </summary>
            public static class Evening
            {
                private static readonly Dictionary<int, int[]> BeginHours = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{17 }},
                    {(int)SeasonEnum.Summer, new int[]{18}},
                    {(int)SeasonEnum.Autumn, new int[]{17 }},
                    {(int)SeasonEnum.Winter, new int[]{16 }},
                };

                private static readonly Dictionary<int, int[]> BeginMinutes = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{0 } },
                    {(int)SeasonEnum.Summer, new int[]{ 0 } },
                    {(int)SeasonEnum.Autumn, new int[]{ 0 } },
                    {(int)SeasonEnum.Winter, new int[]{ 30} },

                };

                private static readonly Dictionary<int, int[]> EndHours = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{17}},
                    {(int)SeasonEnum.Summer, new int[]{18 }},
                    {(int)SeasonEnum.Autumn, new int[]{17 }},
                    {(int)SeasonEnum.Winter, new int[]{17}},
                };

                private static readonly Dictionary<int, int[]> EndMinutes = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{ 59 } },
                    {(int)SeasonEnum.Summer, new int[]{ 59} },
                    {(int)SeasonEnum.Autumn, new int[]{59 } },
                    {(int)SeasonEnum.Winter, new int[]{29 } },

                };
                public static int[] GetBeginHours(SeasonEnum season)
                {
                    return SystemUtility.GetValue(BeginHours, (int)season);
                }
                public static int[] GetBeginMinutes(SeasonEnum season)
                {
                    return SystemUtility.GetValue(BeginMinutes, (int)season);
                }
                public static int[] GetEndHours(SeasonEnum season)
                {
                    return SystemUtility.GetValue(EndHours, (int)season);
                }
                public static int[] GetEndMinutes(SeasonEnum season)
                {
                    return SystemUtility.GetValue(EndMinutes, (int)season);
                }

            }
            /// <summary>
            /// Sunset lasts half an hour in every season, e.g. 18:00–18:29 in spring, and Night
            /// begins at the following minute.
            /// </summary>
            public static class Sunset
            {
                private static readonly Dictionary<int, int[]> BeginHours = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{18 }},
                    {(int)SeasonEnum.Summer, new int[]{19}},
                    {(int)SeasonEnum.Autumn, new int[]{18 }},
                    {(int)SeasonEnum.Winter, new int[]{17 }},
                };

                private static readonly Dictionary<int, int[]> BeginMinutes = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{0 } },
                    {(int)SeasonEnum.Summer, new int[]{0} },
                    {(int)SeasonEnum.Autumn, new int[]{00 } },
                    {(int)SeasonEnum.Winter, new int[]{ 30} },

                };

                private static readonly Dictionary<int, int[]> EndHours = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{18}},
                    {(int)SeasonEnum.Summer, new int[]{ 19} },
                    {(int)SeasonEnum.Autumn, new int[]{18 }},
                    {(int)SeasonEnum.Winter, new int[]{17}},
                };

                private static readonly Dictionary<int, int[]> EndMinutes = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{ 29 } },
                    {(int)SeasonEnum.Summer, new int[]{29 } },
                    {(int)SeasonEnum.Autumn, new int[]{ 29} },
                    {(int)SeasonEnum.Winter, new int[]{ 59} },

                };
                public static int[] GetBeginHours(SeasonEnum season)
                {
                    return SystemUtility.GetValue(BeginHours, (int)season);
                }
                public static int[] GetBeginMinutes(SeasonEnum season)
                {
                    return SystemUtility.GetValue(BeginMinutes, (int)season);
                }
                public static int[] GetEndHours(SeasonEnum season)
                {
                    return SystemUtility.GetValue(EndHours, (int)season);
                }
                public static int[] GetEndMinutes(SeasonEnum season)
                {
                    return SystemUtility.GetValue(EndMinutes, (int)season);
                }

            }
            /// <summary>
            /// Night ends at 22:59 in every season, one minute before LateNight's 23:00 start; only
            /// its begin moves, from 18:00 in winter to 19:30 in summer.
            /// </summary>
            public static class Night
            {
                private static readonly Dictionary<int, int[]> BeginHours = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{18 }},
                    {(int)SeasonEnum.Summer, new int[]{19}},
                    {(int)SeasonEnum.Autumn, new int[]{18 }},
                    {(int)SeasonEnum.Winter, new int[]{18 }},
                };

                private static readonly Dictionary<int, int[]> BeginMinutes = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{30 } },
                    {(int)SeasonEnum.Summer, new int[]{30 } },
                    {(int)SeasonEnum.Autumn, new int[]{30 } },
                    {(int)SeasonEnum.Winter, new int[]{ 0} },

                };

                private static readonly Dictionary<int, int[]> EndHours = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{22}},
                    {(int)SeasonEnum.Summer, new int[]{ 22} },
                    {(int)SeasonEnum.Autumn, new int[]{22 }},
                    {(int)SeasonEnum.Winter, new int[]{22}},
                };

                private static readonly Dictionary<int, int[]> EndMinutes = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{ 59} },
                    {(int)SeasonEnum.Summer, new int[]{59 } },
                    {(int)SeasonEnum.Autumn, new int[]{ 59} },
                    {(int)SeasonEnum.Winter, new int[]{ 59} },

                };
                public static int[] GetBeginHours(SeasonEnum season)
                {
                    return SystemUtility.GetValue(BeginHours, (int)season);
                }
                public static int[] GetBeginMinutes(SeasonEnum season)
                {
                    return SystemUtility.GetValue(BeginMinutes, (int)season);
                }
                public static int[] GetEndHours(SeasonEnum season)
                {
                    return SystemUtility.GetValue(EndHours, (int)season);
                }
                public static int[] GetEndMinutes(SeasonEnum season)
                {
                    return SystemUtility.GetValue(EndMinutes, (int)season);
                }
            }
            /// <summary>
            /// Ranges here cross midnight, so an end earlier than the begin, as in 23:00–04:59,
            /// falls on the next morning. Winter has two entries, 23:00–05:59 and 06:00–06:29, the
            /// second ending just before winter Sunrise at 06:30. Checked season by season, the
            /// seven zones meet end to start and cover all 1440 minutes of the day, so moving one
            /// boundary means moving the neighbouring zone's too.
            /// </summary>
            public static class LateNight
            {
                private static readonly Dictionary<int, int[]> BeginHours = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{23 }},
                    {(int)SeasonEnum.Summer, new int[]{23}},
                    {(int)SeasonEnum.Autumn, new int[]{23 }},
                    {(int)SeasonEnum.Winter, new int[]{06,23}},
                };

                private static readonly Dictionary<int, int[]> BeginMinutes = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{ 0 } },
                    {(int)SeasonEnum.Summer, new int[]{0 } },
                    {(int)SeasonEnum.Autumn, new int[]{ 0 } },
                    {(int)SeasonEnum.Winter, new int[]{ 0,0} },

                };

                private static readonly Dictionary<int, int[]> EndHours = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{04}},
                    {(int)SeasonEnum.Summer, new int[]{04 }},
                    {(int)SeasonEnum.Autumn, new int[]{04}},
                    {(int)SeasonEnum.Winter, new int[]{06,5}},
                };

                private static readonly Dictionary<int, int[]> EndMinutes = new Dictionary<int, int[]>()
                {
                    {(int)SeasonEnum.Spring, new int[]{ 59} },
                    {(int)SeasonEnum.Summer, new int[]{29 } },
                    {(int)SeasonEnum.Autumn, new int[]{ 59} },
                    {(int)SeasonEnum.Winter, new int[]{29,59} },

                };
                /// <summary>
                /// For winter these getters return two-entry arrays, so only a caller that walks
                /// every index sees both the 06:00 and the 23:00 range.
                /// </summary>
                public static int[] GetBeginHours(SeasonEnum season)
                {
                    return SystemUtility.GetValue(BeginHours, (int)season);
                }
                public static int[] GetBeginMinutes(SeasonEnum season)
                {
                    return SystemUtility.GetValue(BeginMinutes, (int)season);
                }
                public static int[] GetEndHours(SeasonEnum season)
                {
                    return SystemUtility.GetValue(EndHours, (int)season);
                }
                public static int[] GetEndMinutes(SeasonEnum season)
                {
                    return SystemUtility.GetValue(EndMinutes, (int)season);
                }
            }
            
        }
        #endregion

        #region 曜日
        /// <summary>
        /// 曜日.
        /// </summary>
        public enum DayOfWeek
        {
            /// <summary>
            /// Numbered 0 to 6 from Sunday like System.DayOfWeek, but within Define.Time the name
            /// DayOfWeek refers to this enum, not System's, despite the using System directive.
            /// </summary>
            Sunday = 0,
            Monday = 1,
            Tuesday = 2,
            Wednesday = 3,
            Thursday = 4,
            Friday = 5,
            Saturday = 6,

            /// <summary>
            /// Length is the day count, not a day; (day + 1) % (int)Length steps Saturday (6) back
            /// round to Sunday (0).
            /// </summary>
            Length = 7
        }
        #endregion

        #region 季節Enum
        /// <summary>
        /// Each season gets the bit at its SeasonEnum position: Spring 1, Summer 2, Autumn 4 and
        /// Winter 8, so Spring|Winter is 9. A season is in a mask when mask &amp; (1 &lt;&lt;
        /// (int)season) is non-zero. Everything is ~0, the value -1 with every bit set, so it
        /// matches any season.
        /// </summary>
        public enum SeasonBitEnum
        {
            Spring = 1 << (int)SeasonEnum.Spring,
            Summer = 1 <<(int)SeasonEnum.Summer,
            Autumn = 1<<(int)SeasonEnum.Autumn,
            Winter = 1<<(int)SeasonEnum.Winter,
            
            Everything = ~0, 
        }
        /// <summary>
        /// These values are the int keys of every Zone table and the shift counts of SeasonBitEnum,
        /// so renumbering them changes both. Length (4) counts the real seasons, as does the factor
        /// 4 in CALC_YEAR_MINUTES. Neither Length nor None has a Zone table entry.
        /// </summary>
        public enum SeasonEnum
        {
            Spring = 0,
            Summer = 1,
            Autumn = 2,
            Winter = 3,
            Length = 4,

            None = -1,
        }
        #endregion
    }
}
