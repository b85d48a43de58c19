// Stand-in for the Unity engine: Renderer and its kinds (MeshRenderer, SkinnedMeshRenderer, SpriteRenderer, ParticleSystemRenderer): materials, and OnBecameVisible/Invisible as cameras see it.
namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool mEnabled = true;
		[SerializeField] Material[] mMaterials = new Material[0];
		bool mMaterialsInstanced;
		bool mVisible;

		public bool enabled
		{
			get { return mEnabled; }
			set { mEnabled = value; }
		}

		public Material sharedMaterial
		{
			get { return mMaterials.Length == 0 ? null : mMaterials[0]; }
			set
			{
				Material[] next = mMaterials.Length == 0 ? new Material[1] : (Material[])mMaterials.Clone();
				next[0] = value;
				mMaterials = next;
				mMaterialsInstanced = false;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])mMaterials.Clone(); }
			set
			{
				mMaterials = value == null ? new Material[0] : (Material[])value.Clone();
				mMaterialsInstanced = false;
			}
		}

		// Like Unity, the first read gives this renderer its own copies of the shared materials; a
		// renderer without any gets a blank one.
		public Material material
		{
			get
			{
				InstanceMaterials();
				return mMaterials[0];
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				InstanceMaterials();
				return (Material[])mMaterials.Clone();
			}
			set { sharedMaterials = value; }
		}

		// OnBecameVisible / OnBecameInvisible to the object's scripts when a camera starts or stops
		// seeing the renderer's position.
		internal override void EngineUpdate()
		{
			bool visible = mEnabled && Camera.AnySees(transform.position, gameObject.layer);
			if (visible == mVisible)
			{
				return;
			}
			mVisible = visible;
			gameObject.InvokeMessage(visible ? "OnBecameVisible" : "OnBecameInvisible", null);
		}

		internal override void OnObjectDeactivated()
		{
			mVisible = false;
		}

		void InstanceMaterials()
		{
			if (mMaterials.Length == 0)
			{
				mMaterials = new Material[] { new Material((Shader)null) };
				mMaterials[0].name = "Default-Material (Instance)";
				mMaterialsInstanced = true;
				return;
			}
			if (mMaterialsInstanced)
			{
				return;
			}
			// A new array, so a prefab template that shares the old one keeps its materials.
			Material[] copies = new Material[mMaterials.Length];
			for (int i = 0; i < mMaterials.Length; i++)
			{
				if (mMaterials[i] == null)
				{
					continue;
				}
				copies[i] = new Material(mMaterials[i]);
				copies[i].name = mMaterials[i].name + " (Instance)";
			}
			mMaterials = copies;
			mMaterialsInstanced = true;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite mSprite;

		public Sprite sprite
		{
			get { return mSprite; }
			set { mSprite = value; }
		}
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
	}
}
