// Stand-in for the Unity engine: AnimationCurve and Keyframe (cubic Hermite between keys, clamped ends).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		[SerializeField] float m_Time;
		[SerializeField] float m_Value;
		[SerializeField] float m_InTangent;
		[SerializeField] float m_OutTangent;

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = inTangent;
			m_OutTangent = outTangent;
		}

		public float time
		{
			get { return m_Time; }
			set { m_Time = value; }
		}

		internal float Value
		{
			get { return m_Value; }
		}

		internal float InTangent
		{
			get { return m_InTangent; }
		}

		internal float OutTangent
		{
			get { return m_OutTangent; }
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] Keyframe[] m_Curve = new Keyframe[0];

		internal AnimationCurve()
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public Keyframe[] keys
		{
			get { return (Keyframe[])m_Curve.Clone(); }
			set
			{
				m_Curve = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				Array.Sort(m_Curve, (a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length
		{
			get { return m_Curve.Length; }
		}

		public float Evaluate(float time)
		{
			if (m_Curve.Length == 0)
			{
				return 0.0f;
			}
			Keyframe first = m_Curve[0];
			Keyframe last = m_Curve[m_Curve.Length - 1];
			if (time <= first.time)
			{
				return first.Value;
			}
			if (time >= last.time)
			{
				return last.Value;
			}
			int index = 0;
			while (index < m_Curve.Length - 2 && time >= m_Curve[index + 1].time)
			{
				index++;
			}
			Keyframe k0 = m_Curve[index];
			Keyframe k1 = m_Curve[index + 1];
			float dt = k1.time - k0.time;
			if (dt <= 0.0f || float.IsInfinity(k0.OutTangent) || float.IsInfinity(k1.InTangent))
			{
				return k0.Value;
			}
			float s = (time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			float m0 = k0.OutTangent * dt;
			float m1 = k1.InTangent * dt;
			// The keys' weights play no part here, so a weighted key is evaluated as if it were
			// unweighted, unlike Unity, which bends the segment by those weights.
			return (2.0f * s3 - 3.0f * s2 + 1.0f) * k0.Value + (s3 - 2.0f * s2 + s) * m0
				+ (-2.0f * s3 + 3.0f * s2) * k1.Value + (s3 - s2) * m1;
		}
	}
}
