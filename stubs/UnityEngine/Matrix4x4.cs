// Stand-in for the Unity engine: Matrix4x4 (column vectors, m<row><column>).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Matrix4x4 : IEquatable<Matrix4x4>
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = 1.0f;
				m.m11 = 1.0f;
				m.m22 = 1.0f;
				m.m33 = 1.0f;
				return m;
			}
		}

		/// <summary>
		/// This indexer is internal in this stub, while Unity's Matrix4x4 offers the same row and
		/// column indexer as public.
		/// </summary>
		internal float this[int row, int column]
		{
			get
			{
				switch (row + column * 4)
				{
					case 0: return m00;
					case 1: return m10;
					case 2: return m20;
					case 3: return m30;
					case 4: return m01;
					case 5: return m11;
					case 6: return m21;
					case 7: return m31;
					case 8: return m02;
					case 9: return m12;
					case 10: return m22;
					case 11: return m32;
					case 12: return m03;
					case 13: return m13;
					case 14: return m23;
					case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (row + column * 4)
				{
					case 0: m00 = value; break;
					case 1: m10 = value; break;
					case 2: m20 = value; break;
					case 3: m30 = value; break;
					case 4: m01 = value; break;
					case 5: m11 = value; break;
					case 6: m21 = value; break;
					case 7: m31 = value; break;
					case 8: m02 = value; break;
					case 9: m12 = value; break;
					case 10: m22 = value; break;
					case 11: m32 = value; break;
					case 12: m03 = value; break;
					case 13: m13 = value; break;
					case 14: m23 = value; break;
					case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		public void SetRow(int index, Vector4 row)
		{
			this[index, 0] = row.x;
			this[index, 1] = row.y;
			this[index, 2] = row.z;
			this[index, 3] = row.w;
		}

		public void SetTRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			this = TRS(pos, q, s);
		}

		/// <summary>
		/// TRS is internal in this stub, while Unity offers Matrix4x4.TRS as a public static
		/// method.
		/// </summary>
		internal static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 ax = q * Vector3.right * s.x;
			Vector3 ay = q * Vector3.up * s.y;
			Vector3 az = q * Vector3.forward * s.z;
			Matrix4x4 m = identity;
			m.m00 = ax.x; m.m10 = ax.y; m.m20 = ax.z;
			m.m01 = ay.x; m.m11 = ay.y; m.m21 = ay.z;
			m.m02 = az.x; m.m12 = az.y; m.m22 = az.z;
			m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
			return m;
		}

		public Vector3 MultiplyPoint3x4(Vector3 point)
		{
			return new Vector3(
				m00 * point.x + m01 * point.y + m02 * point.z + m03,
				m10 * point.x + m11 * point.y + m12 * point.z + m13,
				m20 * point.x + m21 * point.y + m22 * point.z + m23);
		}

		public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			Matrix4x4 result = new Matrix4x4();
			for (int row = 0; row < 4; row++)
			{
				for (int column = 0; column < 4; column++)
				{
					float sum = 0.0f;
					for (int k = 0; k < 4; k++)
					{
						sum += lhs[row, k] * rhs[k, column];
					}
					result[row, column] = sum;
				}
			}
			return result;
		}

		public bool Equals(Matrix4x4 other)
		{
			for (int i = 0; i < 16; i++)
			{
				if (!this[i % 4, i / 4].Equals(other[i % 4, i / 4]))
				{
					return false;
				}
			}
			return true;
		}

		public override bool Equals(object other)
		{
			return other is Matrix4x4 && Equals((Matrix4x4)other);
		}

		public override int GetHashCode()
		{
			int hash = 0;
			for (int i = 0; i < 16; i++)
			{
				hash = hash * 31 + this[i % 4, i / 4].GetHashCode();
			}
			return hash;
		}
	}
}
