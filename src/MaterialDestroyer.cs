/*
 * Destroys the material instances of every child renderer, inactive ones included, when this
 * object is destroyed. Renderers are collected in Start, so a destroy before Start does nothing.
 */
using UnityEngine;

public class MaterialDestroyer : MonoBehaviour
{
	private Renderer[] mRenderers;

	private void Start()
	{
		mRenderers = GetComponentsInChildren<Renderer>(true);
	}

	private void OnDestroy()
	{
		if (mRenderers == null) {
			return;
		}

		for (int i = 0; i < mRenderers.Length; ++i) {
			if (mRenderers[i] == null) {
				continue;
			}

			Material[] materials = mRenderers[i].materials;
			if (materials != null) {
				DestroyMaterials(materials);
			}
		}
	}

	private void DestroyMaterials(Material[] materials)
	{
		if (materials == null) {
			return;
		}

		for (int i = 0; i < materials.Length; ++i) {
			DestroyImmediate(materials[i]);
		}
	}
}
