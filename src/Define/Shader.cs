/*
 * Caches the integer ids of the _Color and _LossRate shader properties for id-based material
 * calls.
 */
namespace Define
{
	/// <summary>
	/// シェーダー用.
	/// </summary>
	public static class Shader
	{
		/// <summary>
		/// ユニフォーム変数.
		/// </summary>
		public static class Uniforms
		{
			public static readonly int _Color    = UnityEngine.Shader.PropertyToID("_Color");
			public static readonly int _LossRate = UnityEngine.Shader.PropertyToID("_LossRate");
		}
	}
}
