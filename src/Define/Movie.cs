using UnityEngine;

namespace Define{
	/// <summary>
	/// ムービー関連の値
	/// </summary>
	public static class Movie {
		/// <summary>
		/// ムービーを再生するときの横幅
		/// </summary>
		public static readonly int WIDTH = 1920;

		/// <summary>
		/// ムービーを再生するときの縦幅
		/// </summary>
		public static readonly int HEIGHT = 1080;

		/// <summary>
		/// リソースパスの取得
		/// </summary>
		/// <param name="id">ムービーのID</param>
		/// <returns>リソースパス</returns>
		static public string GetResourcePath(int id){
			// The ID is zero-padded to three digits, so 5 gives "movie_005.mp4". IDs of 1000 and
			// up print in full.
			return Application.streamingAssetsPath + "/Movie/movie_" + id.ToString ("000") + ".mp4";
		}
	}
}
