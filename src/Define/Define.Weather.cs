/*
 * Weather constants. BitEnum lets several weathers share one int as flags. TypeEnum numbers the
 * four ordinary weathers, with Length as their count and Disaster kept apart. WeatherList lists
 * the weathers to draw from. WEATHER_COUNT and WEATHER_INTERVAL split Time.MAX_HOURS into equal
 * table slots.
 */
namespace Define
{
    /// <summary>
    /// 天気
    /// </summary>
    public static class Weather
    {
        /// <summary>
        /// ビットフラグ用の天気
        /// </summary>
        public enum BitEnum
        {
            /// <summary>
            /// Each value is a separate bit, so weathers can be OR-ed together. Example: Sunny |
            /// Rainy is 5.
            /// </summary>
            Sunny = 1 << 0,   // 1
            Cloudy = 1 << 1,  // 2
            Rainy = 1 << 2,   // 4
            Shower = 1 << 3,  // 8
            Disaster = 1 << 4 // 16
        }
        /// <summary>
        /// 天気
        /// </summary>
        public enum TypeEnum
        {
            /// <summary>
            /// Values run 0 to 3, so for the four ordinary weathers the matching flag is 1 &lt;&lt;
            /// (int)type. Example: Rainy is 2 and 1 &lt;&lt; 2 is 4, which is BitEnum.Rainy.
            /// </summary>
            Sunny = 0,
            Cloudy,
            Rainy,
            Shower,
            /// <summary>
            /// Length is 4, the number of entries before it. It counts weathers and is not a
            /// weather itself.
            /// </summary>
            Length,

            /// <summary>
            /// Disaster is set to 100, outside 0 to Length, so loops bounded by Length never reach
            /// it.
            /// </summary>
            Disaster = 100,
        }
        /// <summary>
        /// 抽選される天気リスト
        /// </summary>
        public static readonly TypeEnum[] WeatherList = new TypeEnum[] { TypeEnum.Sunny, TypeEnum.Cloudy, TypeEnum.Rainy, TypeEnum.Shower };

        /// <summary>
        /// 天気テーブル数
        /// </summary>
        public static readonly int WEATHER_COUNT = 8;

        /// <summary>
        /// 天気テーブルごとの時間
        /// </summary>
        public static readonly int WEATHER_INTERVAL = Time.MAX_HOURS / WEATHER_COUNT;
    }
}
