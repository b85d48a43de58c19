// Stand-in for the Unity engine: Gradient (colour and alpha keys blended linearly).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;
	}

	[Serializable]
	public class Gradient
	{
		[SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey { color = Color.white, time = 0.0f }, new GradientColorKey { color = Color.white, time = 1.0f } };
		[SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey { alpha = 1.0f, time = 0.0f }, new GradientAlphaKey { alpha = 1.0f, time = 1.0f } };

		public Color Evaluate(float time)
		{
			Color color = Color.white;
			if (m_ColorKeys.Length > 0)
			{
				int count = m_ColorKeys.Length;
				Func<int, float> color_time = i => m_ColorKeys[i].time;
				int index = Segment(count, color_time, time);
				GradientColorKey k0 = m_ColorKeys[index];
				GradientColorKey k1 = m_ColorKeys[Math.Min(index + 1, count - 1)];
				color = Color.Lerp(k0.color, k1.color, Fraction(k0.time, k1.time, time));
			}
			if (m_AlphaKeys.Length > 0)
			{
				int count = m_AlphaKeys.Length;
				Func<int, float> alpha_time = i => m_AlphaKeys[i].time;
				int index = Segment(count, alpha_time, time);
				GradientAlphaKey k0 = m_AlphaKeys[index];
				GradientAlphaKey k1 = m_AlphaKeys[Math.Min(index + 1, count - 1)];
				color.a = Mathf.Lerp(k0.alpha, k1.alpha, Fraction(k0.time, k1.time, time));
			}
			return color;
		}

		// The last key at or before time (keys are in time order).
		static int Segment(int count, Func<int, float> key_time, float time)
		{
			int index = 0;
			while (index < count - 1 && time >= key_time(index + 1))
			{
				index++;
			}
			return index;
		}

		static float Fraction(float t0, float t1, float time)
		{
			return t1 > t0 ? Mathf.Clamp01((time - t0) / (t1 - t0)) : 0.0f;
		}
	}
}
