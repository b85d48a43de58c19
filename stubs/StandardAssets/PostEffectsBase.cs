// Stand-in for Unity's Standard Assets image effects: PostEffectsBase, the base of a camera's post effect.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>
	/// A post effect checks before it renders that image effects work here and that it has its
	/// material. The stand-in renderer takes image effects (and depth textures); an effect whose
	/// shader is missing or not supported is not supported and turns itself off.
	/// </summary>
	public class PostEffectsBase : MonoBehaviour
	{
		protected bool isSupported = true;

		/// <summary>
		/// Each effect overrides it: check support, make the material, report.
		/// </summary>
		public virtual bool CheckResources()
		{
			Debug.LogWarning("CheckResources() of " + ToString() + " is not overridden.");
			return isSupported;
		}

		/// <summary>
		/// The stand-in renderer takes image effects, with or without the depth texture.
		/// </summary>
		protected bool CheckSupport(bool need_depth)
		{
			isSupported = true;
			return isSupported;
		}

		/// <summary>
		/// The material made from the shader: material itself if it already uses that shader, else a
		/// new one. Without a usable shader the effect is not supported, is turned off and gets null.
		/// </summary>
		protected Material CheckShaderAndCreateMaterial(Shader shader, Material material)
		{
			if (shader == null || !shader.isSupported)
			{
				Debug.Log((shader == null ? "Missing shader in " : "Shader not supported in ") + ToString());
				isSupported = false;
				enabled = false;
				return null;
			}

			if (material != null && material.shader == shader)
			{
				return material;
			}

			return new Material(shader);
		}

		protected void ReportAutoDisable()
		{
			Debug.LogWarning("The image effect " + ToString() + " has been disabled as it is not supported here.");
		}
	}
}
