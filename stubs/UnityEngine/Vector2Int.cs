// Stand-in for the Unity engine: Vector2Int.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Vector2Int : IEquatable<Vector2Int>
	{
		[SerializeField] int m_X;
		[SerializeField] int m_Y;

		public Vector2Int(int x, int y)
		{
			m_X = x;
			m_Y = y;
		}

		public int x
		{
			get { return m_X; }
			set { m_X = value; }
		}

		public int y
		{
			get { return m_Y; }
			set { m_Y = value; }
		}

		public static Vector2Int zero { get { return new Vector2Int(0, 0); } }

		public static bool operator ==(Vector2Int lhs, Vector2Int rhs)
		{
			return lhs.m_X == rhs.m_X && lhs.m_Y == rhs.m_Y;
		}

		public static bool operator !=(Vector2Int lhs, Vector2Int rhs)
		{
			return !(lhs == rhs);
		}

		public bool Equals(Vector2Int other)
		{
			return this == other;
		}

		public override bool Equals(object other)
		{
			return other is Vector2Int && Equals((Vector2Int)other);
		}

		public override int GetHashCode()
		{
			return m_X.GetHashCode() ^ (m_Y.GetHashCode() << 2);
		}

		public override string ToString()
		{
			return string.Format("({0}, {1})", m_X, m_Y);
		}
	}
}
