// Stand-in for the Unity engine: Text and TextGenerator (the string, font settings and a plain monospaced layout of its characters).
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
	/// Serialized state (prefab fields): mText, mFont, mFontSize (14), mLineSpacing (1),
	/// mSupportRichText (true).
	public class Text : MaskableGraphic
	{
		[SerializeField] string mText = "";
		[SerializeField] Font mFont;
		[SerializeField] int mFontSize = 14;
		[SerializeField] float mLineSpacing = 1.0f;
		[SerializeField] bool mSupportRichText = true;

		TextGenerator mGenerator;

		public virtual string text
		{
			get { return mText; }
			set { mText = value ?? ""; }
		}

		public Font font
		{
			get { return mFont; }
			set { mFont = value; }
		}

		public float lineSpacing
		{
			get { return mLineSpacing; }
			set { mLineSpacing = value; }
		}

		// Canvas units to pixels: the scale factor of the canvas the text is on.
		public float pixelsPerUnit
		{
			get
			{
				Canvas canvas = Canvas.RootOf(transform);
				return canvas == null || canvas.scaleFactor <= 0.0f ? 1.0f : canvas.scaleFactor;
			}
		}

		public TextGenerator cachedTextGenerator
		{
			get
			{
				if (mGenerator == null)
				{
					mGenerator = new TextGenerator(this);
				}
				return mGenerator;
			}
		}

		// The characters that are drawn: the text without its rich-text tags.
		internal string VisibleText()
		{
			return mSupportRichText ? Regex.Replace(mText, "</?(b|i|size|color|material|quad)(=[^>]*)?>", "") : mText;
		}

		internal float FontSize
		{
			get { return mFontSize; }
		}

		// Every character advances by the font size; lines are font size times line spacing apart.
		internal float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in VisibleText().Split('\n'))
				{
					longest = System.Math.Max(longest, line.Length);
				}
				return longest * mFontSize;
			}
		}

		internal float preferredHeight
		{
			get { return VisibleText().Split('\n').Length * mFontSize * mLineSpacing; }
		}
	}

	public sealed class TextGenerator
	{
		readonly Text mText;

		internal TextGenerator(Text text)
		{
			mText = text;
		}

		// Four vertices per character (top left, top right, bottom right, bottom left), in pixels,
		// laid out from the top left of the rect and wrapped at its width.
		public IList<UIVertex> verts
		{
			get
			{
				List<UIVertex> result = new List<UIVertex>();
				string visible = mText.VisibleText();
				float size = mText.FontSize;
				float scale = mText.pixelsPerUnit;
				Rect area = mText.rectTransform == null ? new Rect(0.0f, 0.0f, 0.0f, 0.0f) : mText.rectTransform.rect;
				float x = area.x;
				float top = area.y + area.height;
				foreach (char character in visible)
				{
					if (character != '\n' && area.width > 0.0f && x > area.x && x + size > area.x + area.width)
					{
						x = area.x;
						top -= size * mText.lineSpacing;
					}
					float width = character == '\n' ? 0.0f : size;
					AddCorner(result, x, top, scale);
					AddCorner(result, x + width, top, scale);
					AddCorner(result, x + width, top - size, scale);
					AddCorner(result, x, top - size, scale);
					if (character == '\n')
					{
						x = area.x;
						top -= size * mText.lineSpacing;
					}
					else
					{
						x += size;
					}
				}
				return result;
			}
		}

		static void AddCorner(List<UIVertex> result, float x, float y, float scale)
		{
			UIVertex vertex = UIVertex.simpleVert;
			vertex.position = new Vector3(x * scale, y * scale, 0.0f);
			result.Add(vertex);
		}
	}
}
