// Stand-in for the Unity engine: Material (keeps the property values set on it and reads them back).
using System.Collections.Generic;

namespace UnityEngine
{
	/// Placeholder state (JSON of a .mat asset): mShader (a Shader reference, may be null),
	/// mPropertyNames (the properties the material's shader has, for HasProperty), mColor (the
	/// main colour, white by default).
	public class Material : Object
	{
		static readonly int MAIN_TEX = Shader.PropertyToID("_MainTex");
		static readonly int COLOR = Shader.PropertyToID("_Color");

		[SerializeField] Shader mShader;
		[SerializeField] List<string> mPropertyNames = new List<string>();
		[SerializeField] Color mColor = Color.white;

		Dictionary<int, Color> mColors = new Dictionary<int, Color>();
		Dictionary<int, float> mFloats = new Dictionary<int, float>();
		Dictionary<int, Vector4> mVectors = new Dictionary<int, Vector4>();
		Dictionary<int, Matrix4x4> mMatrices = new Dictionary<int, Matrix4x4>();
		Dictionary<int, Texture> mTextures = new Dictionary<int, Texture>();
		Dictionary<int, Vector2> mTextureOffsets = new Dictionary<int, Vector2>();
		Dictionary<int, Color[]> mColorArrays = new Dictionary<int, Color[]>();
		Dictionary<int, float[]> mFloatArrays = new Dictionary<int, float[]>();

		internal Material()
		{
		}

		public Material(Shader shader)
		{
			mShader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			CopyFrom(source);
		}

		internal override void AfterClone(Object original)
		{
			CopyFrom((Material)original);
		}

		void CopyFrom(Material source)
		{
			mShader = source.mShader;
			mPropertyNames = new List<string>(source.mPropertyNames ?? new List<string>());
			mColor = source.mColor;
			mColors = new Dictionary<int, Color>(source.mColors);
			mFloats = new Dictionary<int, float>(source.mFloats);
			mVectors = new Dictionary<int, Vector4>(source.mVectors);
			mMatrices = new Dictionary<int, Matrix4x4>(source.mMatrices);
			mTextures = new Dictionary<int, Texture>(source.mTextures);
			mTextureOffsets = new Dictionary<int, Vector2>(source.mTextureOffsets);
			mColorArrays = new Dictionary<int, Color[]>(source.mColorArrays);
			mFloatArrays = new Dictionary<int, float[]>(source.mFloatArrays);
		}

		public Shader shader
		{
			get { return mShader; }
			set { mShader = value; }
		}

		public Color color
		{
			get { return GetColor(COLOR); }
			set { SetColor(COLOR, value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture(MAIN_TEX); }
			set { SetTexture(MAIN_TEX, value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset(MAIN_TEX); }
			set { SetTextureOffset(MAIN_TEX, value); }
		}

		// A property the material has: one its shader or placeholder lists, or one set on it.
		public bool HasProperty(string name)
		{
			int name_id = Shader.PropertyToID(name);
			if (mColors.ContainsKey(name_id) || mFloats.ContainsKey(name_id) || mVectors.ContainsKey(name_id)
				|| mMatrices.ContainsKey(name_id) || mTextures.ContainsKey(name_id) || mColorArrays.ContainsKey(name_id)
				|| mFloatArrays.ContainsKey(name_id))
			{
				return true;
			}
			if (mPropertyNames != null && mPropertyNames.Contains(name))
			{
				return true;
			}
			return mShader != null && mShader.HasPropertyInternal(name_id);
		}

		// A colour never set reads as the placeholder's main colour (white unless given).
		public Color GetColor(string name)
		{
			return GetColor(Shader.PropertyToID(name));
		}

		public Color GetColor(int nameID)
		{
			Color value;
			// An id never set gives the main colour here with no check that the shader has the
			// property, where Unity reports that the material lacks it.
			return mColors.TryGetValue(nameID, out value) ? value : mColor;
		}

		public void SetColor(string name, Color value)
		{
			SetColor(Shader.PropertyToID(name), value);
		}

		public void SetColor(int nameID, Color value)
		{
			mColors[nameID] = value;
		}

		public void SetColorArray(int nameID, List<Color> values)
		{
			mColorArrays[nameID] = values.ToArray();
		}

		public void SetFloat(int nameID, float value)
		{
			mFloats[nameID] = value;
		}

		public void SetFloatArray(int nameID, List<float> values)
		{
			mFloatArrays[nameID] = values.ToArray();
		}

		public void SetInt(int nameID, int value)
		{
			SetFloat(nameID, value);
		}

		public void SetVector(int nameID, Vector4 value)
		{
			mVectors[nameID] = value;
		}

		public void SetMatrix(int nameID, Matrix4x4 value)
		{
			mMatrices[nameID] = value;
		}

		public Texture GetTexture(int nameID)
		{
			Texture value;
			return mTextures.TryGetValue(nameID, out value) ? value : null;
		}

		public void SetTexture(int nameID, Texture value)
		{
			mTextures[nameID] = value;
		}

		public Vector2 GetTextureOffset(int nameID)
		{
			Vector2 value;
			return mTextureOffsets.TryGetValue(nameID, out value) ? value : Vector2.zero;
		}

		public void SetTextureOffset(string name, Vector2 value)
		{
			SetTextureOffset(Shader.PropertyToID(name), value);
		}

		public void SetTextureOffset(int nameID, Vector2 value)
		{
			mTextureOffsets[nameID] = value;
		}
	}
}
