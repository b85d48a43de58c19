// Stand-in for the Unity engine: UnityEngine.U2D.SpriteAtlas (gives the sprites its placeholder names).
using System.Collections.Generic;

namespace UnityEngine.U2D
{
	/// Placeholder state (JSON of a .spriteatlas asset): mSpriteNames, the names of the packed
	/// sprites (e.g. "icon_1001").
	public class SpriteAtlas : Object
	{
		[SerializeField] List<string> mSpriteNames = new List<string>();

		internal SpriteAtlas()
		{
		}

		public int spriteCount
		{
			get { return mSpriteNames == null ? 0 : mSpriteNames.Count; }
		}

		// Like Unity, fills the array with copies named "<name>(Clone)" and returns how many.
		public int GetSprites(Sprite[] sprites)
		{
			int count = System.Math.Min(sprites.Length, spriteCount);
			for (int i = 0; i < count; i++)
			{
				sprites[i] = Sprite.CreateNamed(mSpriteNames[i] + "(Clone)");
			}
			return count;
		}
	}
}
