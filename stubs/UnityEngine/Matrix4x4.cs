// Stand-in for UnityEngine.Matrix4x4: a column-major 4x4 matrix (index = row + column * 4).
namespace UnityEngine
{
	public struct Matrix4x4
	{
		private float[] mValues;

		private float[] Values { get { return mValues ?? (mValues = new float[16]); } }

		public float this[int index]
		{
			// A matrix never written returns 0 here for any index, even an out-of-range one, where
			// Unity throws IndexOutOfRangeException.
			get { return mValues == null ? 0f : mValues[index]; }
			set
			{
				// Copy on write keeps value semantics for a struct over an array.
				float[] copy = (float[])Values.Clone();
				copy[index] = value;
				mValues = copy;
			}
		}

		public float this[int row, int column]
		{
			get { return this[row + column * 4]; }
			set { this[row + column * 4] = value; }
		}

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.mValues = new float[16];
				m.mValues[0] = m.mValues[5] = m.mValues[10] = m.mValues[15] = 1f;
				return m;
			}
		}

		// Translation * rotation * scale.
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Matrix4x4 m = identity;
			Vector3 cx = q * new Vector3(s.x, 0f, 0f), cy = q * new Vector3(0f, s.y, 0f), cz = q * new Vector3(0f, 0f, s.z);
			float[] v = m.mValues;
			v[0] = cx.x; v[1] = cx.y; v[2] = cx.z;
			v[4] = cy.x; v[5] = cy.y; v[6] = cy.z;
			v[8] = cz.x; v[9] = cz.y; v[10] = cz.z;
			v[12] = pos.x; v[13] = pos.y; v[14] = pos.z;
			return m;
		}

		public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			Matrix4x4 r = new Matrix4x4();
			r.mValues = new float[16];
			for (int row = 0; row < 4; row++) {
				for (int col = 0; col < 4; col++) {
					float sum = 0f;
					for (int k = 0; k < 4; k++)
						sum += lhs[row, k] * rhs[k, col];
					r.mValues[row + col * 4] = sum;
				}
			}
			return r;
		}
	}
}
