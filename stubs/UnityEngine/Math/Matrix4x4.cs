// Stand-in for UnityEngine.Matrix4x4 (Unity's 4x4 transform matrix, column vectors), written from the project's calls.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Matrix4x4 : IEquatable<Matrix4x4>, IFormattable
	{
		// mRC: row R, column C.
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		public Matrix4x4(Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3)
		{
			m00 = column0.x; m10 = column0.y; m20 = column0.z; m30 = column0.w;
			m01 = column1.x; m11 = column1.y; m21 = column1.z; m31 = column1.w;
			m02 = column2.x; m12 = column2.y; m22 = column2.z; m32 = column2.w;
			m03 = column3.x; m13 = column3.y; m23 = column3.z; m33 = column3.w;
		}

		public float this[int row, int column]
		{
			get { return this[row + column * 4]; }
			set { this[row + column * 4] = value; }
		}

		// Column-major index, as in Unity.
		public float this[int index]
		{
			get
			{
				switch (index)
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
				switch (index)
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

		public static Matrix4x4 zero { get { return new Matrix4x4(); } }
		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = 1f; m.m11 = 1f; m.m22 = 1f; m.m33 = 1f;
				return m;
			}
		}

		public Vector4 GetColumn(int index) { return new Vector4(this[0, index], this[1, index], this[2, index], this[3, index]); }

		public Matrix4x4 transpose
		{
			get
			{
				Matrix4x4 t = new Matrix4x4();
				for (int r = 0; r < 4; r++)
					for (int c = 0; c < 4; c++)
						t[r, c] = this[c, r];
				return t;
			}
		}

		public float determinant
		{
			get
			{
				float s0 = m00 * m11 - m10 * m01;
				float s1 = m00 * m12 - m10 * m02;
				float s2 = m00 * m13 - m10 * m03;
				float s3 = m01 * m12 - m11 * m02;
				float s4 = m01 * m13 - m11 * m03;
				float s5 = m02 * m13 - m12 * m03;
				float c5 = m22 * m33 - m32 * m23;
				float c4 = m21 * m33 - m31 * m23;
				float c3 = m21 * m32 - m31 * m22;
				float c2 = m20 * m33 - m30 * m23;
				float c1 = m20 * m32 - m30 * m22;
				float c0 = m20 * m31 - m30 * m21;
				return s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
			}
		}

		// General inverse by cofactors; a singular matrix gives zero (as Unity does).
		public Matrix4x4 inverse
		{
			get
			{
				float s0 = m00 * m11 - m10 * m01;
				float s1 = m00 * m12 - m10 * m02;
				float s2 = m00 * m13 - m10 * m03;
				float s3 = m01 * m12 - m11 * m02;
				float s4 = m01 * m13 - m11 * m03;
				float s5 = m02 * m13 - m12 * m03;
				float c5 = m22 * m33 - m32 * m23;
				float c4 = m21 * m33 - m31 * m23;
				float c3 = m21 * m32 - m31 * m22;
				float c2 = m20 * m33 - m30 * m23;
				float c1 = m20 * m32 - m30 * m22;
				float c0 = m20 * m31 - m30 * m21;
				float det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
				if (det == 0f || float.IsNaN(det)) return zero;
				float inv = 1f / det;
				Matrix4x4 r = new Matrix4x4();
				r.m00 = (m11 * c5 - m12 * c4 + m13 * c3) * inv;
				r.m01 = (-m01 * c5 + m02 * c4 - m03 * c3) * inv;
				r.m02 = (m31 * s5 - m32 * s4 + m33 * s3) * inv;
				r.m03 = (-m21 * s5 + m22 * s4 - m23 * s3) * inv;
				r.m10 = (-m10 * c5 + m12 * c2 - m13 * c1) * inv;
				r.m11 = (m00 * c5 - m02 * c2 + m03 * c1) * inv;
				r.m12 = (-m30 * s5 + m32 * s2 - m33 * s1) * inv;
				r.m13 = (m20 * s5 - m22 * s2 + m23 * s1) * inv;
				r.m20 = (m10 * c4 - m11 * c2 + m13 * c0) * inv;
				r.m21 = (-m00 * c4 + m01 * c2 - m03 * c0) * inv;
				r.m22 = (m30 * s4 - m31 * s2 + m33 * s0) * inv;
				r.m23 = (-m20 * s4 + m21 * s2 - m23 * s0) * inv;
				r.m30 = (-m10 * c3 + m11 * c1 - m12 * c0) * inv;
				r.m31 = (m00 * c3 - m01 * c1 + m02 * c0) * inv;
				r.m32 = (-m30 * s3 + m31 * s1 - m32 * s0) * inv;
				r.m33 = (m20 * s3 - m21 * s1 + m22 * s0) * inv;
				return r;
			}
		}
		public static Matrix4x4 Inverse(Matrix4x4 m) { return m.inverse; }

		public Quaternion rotation
		{
			get
			{
				Vector3 c0 = new Vector3(m00, m10, m20).normalized;
				Vector3 c1 = new Vector3(m01, m11, m21).normalized;
				Vector3 c2 = new Vector3(m02, m12, m22).normalized;
				if (c0 == Vector3.zero || c1 == Vector3.zero || c2 == Vector3.zero) return Quaternion.identity;
				return Quaternion.FromBasis(c0, c1, c2);
			}
		}

		public Vector3 lossyScale
		{
			get
			{
				float sx = new Vector3(m00, m10, m20).magnitude;
				float sy = new Vector3(m01, m11, m21).magnitude;
				float sz = new Vector3(m02, m12, m22).magnitude;
				if (determinant < 0f) sx = -sx;
				return new Vector3(sx, sy, sz);
			}
		}

		public static Matrix4x4 Translate(Vector3 v)
		{
			Matrix4x4 m = identity;
			m.m03 = v.x; m.m13 = v.y; m.m23 = v.z;
			return m;
		}

		public static Matrix4x4 Scale(Vector3 v)
		{
			Matrix4x4 m = new Matrix4x4();
			m.m00 = v.x; m.m11 = v.y; m.m22 = v.z; m.m33 = 1f;
			return m;
		}

		public static Matrix4x4 Rotate(Quaternion q)
		{
			float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z;
			float xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z;
			float wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
			Matrix4x4 m = new Matrix4x4();
			m.m00 = 1f - 2f * (yy + zz); m.m01 = 2f * (xy - wz); m.m02 = 2f * (xz + wy);
			m.m10 = 2f * (xy + wz); m.m11 = 1f - 2f * (xx + zz); m.m12 = 2f * (yz - wx);
			m.m20 = 2f * (xz - wy); m.m21 = 2f * (yz + wx); m.m22 = 1f - 2f * (xx + yy);
			m.m33 = 1f;
			return m;
		}

		// Translation * Rotation * Scale.
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Matrix4x4 m = Rotate(q);
			m.m00 *= s.x; m.m10 *= s.x; m.m20 *= s.x;
			m.m01 *= s.y; m.m11 *= s.y; m.m21 *= s.y;
			m.m02 *= s.z; m.m12 *= s.z; m.m22 *= s.z;
			m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
			return m;
		}

		// Object-to-world matrix placed at 'from' and looking at 'to'.
		public static Matrix4x4 LookAt(Vector3 from, Vector3 to, Vector3 up)
		{
			return TRS(from, Quaternion.LookRotation(to - from, up), Vector3.one);
		}

		// OpenGL-style clip matrix, camera looking down -Z, depth mapped to -1..1.
		public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
		{
			float f = 1f / (float)Math.Tan(fov * Mathf.Deg2Rad * 0.5f);
			float depth = zNear - zFar;
			Matrix4x4 m = new Matrix4x4();
			m.m00 = f / aspect;
			m.m11 = f;
			m.m22 = (zFar + zNear) / depth;
			m.m23 = 2f * zFar * zNear / depth;
			m.m32 = -1f;
			return m;
		}

		public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar)
		{
			Matrix4x4 m = identity;
			m.m00 = 2f / (right - left);
			m.m11 = 2f / (top - bottom);
			m.m22 = -2f / (zFar - zNear);
			m.m03 = -(right + left) / (right - left);
			m.m13 = -(top + bottom) / (top - bottom);
			m.m23 = -(zFar + zNear) / (zFar - zNear);
			return m;
		}

		public Vector3 MultiplyPoint3x4(Vector3 p)
		{
			return new Vector3(
				m00 * p.x + m01 * p.y + m02 * p.z + m03,
				m10 * p.x + m11 * p.y + m12 * p.z + m13,
				m20 * p.x + m21 * p.y + m22 * p.z + m23);
		}

		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(
				m00 * v.x + m01 * v.y + m02 * v.z,
				m10 * v.x + m11 * v.y + m12 * v.z,
				m20 * v.x + m21 * v.y + m22 * v.z);
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int row = 0; row < 4; row++)
			{
				for (int col = 0; col < 4; col++)
				{
					r[row, col] = a[row, 0] * b[0, col] + a[row, 1] * b[1, col] + a[row, 2] * b[2, col] + a[row, 3] * b[3, col];
				}
			}
			return r;
		}

		public static Vector4 operator *(Matrix4x4 m, Vector4 v)
		{
			return new Vector4(
				m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
				m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
				m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
				m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
		}

		public static bool operator ==(Matrix4x4 a, Matrix4x4 b)
		{
			return a.GetColumn(0) == b.GetColumn(0) && a.GetColumn(1) == b.GetColumn(1)
				&& a.GetColumn(2) == b.GetColumn(2) && a.GetColumn(3) == b.GetColumn(3);
		}
		public static bool operator !=(Matrix4x4 a, Matrix4x4 b) { return !(a == b); }

		public bool Equals(Matrix4x4 other)
		{
			for (int i = 0; i < 16; i++) if (this[i] != other[i]) return false;
			return true;
		}
		public override bool Equals(object other) { return other is Matrix4x4 m && Equals(m); }
		public override int GetHashCode()
		{
			return GetColumn(0).GetHashCode() ^ (GetColumn(1).GetHashCode() << 2) ^ (GetColumn(2).GetHashCode() >> 2) ^ (GetColumn(3).GetHashCode() >> 1);
		}

		public override string ToString() { return ToString(null, null); }
		public string ToString(string format) { return ToString(format, null); }
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (string.IsNullOrEmpty(format)) format = "F5";
			if (formatProvider == null) formatProvider = CultureInfo.InvariantCulture.NumberFormat;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int r = 0; r < 4; r++)
			{
				for (int c = 0; c < 4; c++)
				{
					if (c > 0) sb.Append('\t');
					sb.Append(this[r, c].ToString(format, formatProvider));
				}
				sb.Append('\n');
			}
			return sb.ToString();
		}
	}
}
