// Stand-in for the Unity engine: Graphics.Blit and GL.GetGPUProjectionMatrix (no GPU: nothing is drawn).
namespace UnityEngine
{
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
		{
		}
	}

	public static class GL
	{
		// The stand-in uses the OpenGL convention, so the matrix is already the GPU's.
		public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture)
		{
			return proj;
		}
	}
}
