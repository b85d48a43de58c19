/*
 * Maps a season to the resource path of its title-screen prefab, and keeps two further fixed paths
 * under Prefabs/Title.
 */
using UnityEngine;
using Define;


namespace Define
{
    public static class Title
    {
        public const string RESOURCE_PATH_START = "Prefabs/Title/Title_before";
        public const string RESOURCE_PATH_END = "Prefabs/Title/Title_after";
        /// <summary>
        /// Here Time is Define.Time, not UnityEngine.Time. SeasonEnum.Length, None or any other
        /// value falls to default and returns string.Empty, so the caller gets an empty path rather
        /// than an exception.
        /// </summary>
        public static string GetResourcePath(Time.SeasonEnum season)
        {
            string path = string.Empty;
            switch (season)
            {
                case Time.SeasonEnum.Spring:
                    {
                        path = "Prefabs/Title/Title_spring";
                    }
                    break;
                case Time.SeasonEnum.Summer:
                    {
                        path = "Prefabs/Title/Title_summer";
                    }
                    break;
                case Time.SeasonEnum.Autumn:
                    {
                        path = "Prefabs/Title/Title_autumn";
                    }
                    break;
                case Time.SeasonEnum.Winter:
                    {
                        path = "Prefabs/Title/Title_winter";
                    }
                    break;
                default:
                    {
                        return path;
                    }
            }
            return path;
        }
    }
}
