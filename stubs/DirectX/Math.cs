// Stands in for Managed DirectX 9 (plain stand-in, no rendering): the math types of
// Microsoft.DirectX (Vector2/3/4, Matrix, Quaternion). They do real math with Direct3D's
// conventions: row vectors (v' = v * M), left-handed coordinates, M41..M43 hold the translation.
using System;

namespace Microsoft.DirectX
{
    /// <summary>A 2-D vector (also stored in .gates files, so X and Y stay public fields).</summary>
    [Serializable]
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float valueX, float valueY)
        {
            X = valueX;
            Y = valueY;
        }
    }

    /// <summary>A 3-D vector.</summary>
    [Serializable]
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float valueX, float valueY, float valueZ)
        {
            X = valueX;
            Y = valueY;
            Z = valueZ;
        }

        public float Length()
        {
            return (float)Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        /// <summary>Scales this vector to unit length (a zero vector stays zero).</summary>
        public void Normalize()
        {
            float length = Length();
            if (length > 0)
            {
                X /= length;
                Y /= length;
                Z /= length;
            }
        }

        public static Vector3 operator +(Vector3 left, Vector3 right)
        {
            return new Vector3(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
        }

        public static Vector3 operator -(Vector3 left, Vector3 right)
        {
            return new Vector3(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
        }

        public static Vector3 operator *(Vector3 vector, float scale)
        {
            return new Vector3(vector.X * scale, vector.Y * scale, vector.Z * scale);
        }

        public static Vector3 operator *(float scale, Vector3 vector)
        {
            return vector * scale;
        }

        public static float Dot(Vector3 left, Vector3 right)
        {
            return left.X * right.X + left.Y * right.Y + left.Z * right.Z;
        }

        public static Vector3 Cross(Vector3 left, Vector3 right)
        {
            return new Vector3(left.Y * right.Z - left.Z * right.Y,
                               left.Z * right.X - left.X * right.Z,
                               left.X * right.Y - left.Y * right.X);
        }

        public static Vector3 Normalize(Vector3 source)
        {
            source.Normalize();
            return source;
        }
    }

    /// <summary>A 4-D (homogeneous) vector.</summary>
    [Serializable]
    public struct Vector4
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(float valueX, float valueY, float valueZ, float valueW)
        {
            X = valueX;
            Y = valueY;
            Z = valueZ;
            W = valueW;
        }

        /// <summary>Row vector times matrix.</summary>
        public static Vector4 Transform(Vector4 source, Matrix sourceMatrix)
        {
            Matrix m = sourceMatrix;
            return new Vector4(
                source.X * m.M11 + source.Y * m.M21 + source.Z * m.M31 + source.W * m.M41,
                source.X * m.M12 + source.Y * m.M22 + source.Z * m.M32 + source.W * m.M42,
                source.X * m.M13 + source.Y * m.M23 + source.Z * m.M33 + source.W * m.M43,
                source.X * m.M14 + source.Y * m.M24 + source.Z * m.M34 + source.W * m.M44);
        }
    }

    /// <summary>A rotation quaternion (X, Y, Z vector part, W scalar part).</summary>
    [Serializable]
    public struct Quaternion
    {
        /// <summary>
        /// Managed DirectX's Quaternion also has a four-value constructor, Identity and the
        /// quaternion operations; this stub has only the four fields, so a quaternion is built by
        /// setting them one by one.
        /// </summary>
        public float X;
        public float Y;
        public float Z;
        public float W;
    }

    /// <summary>A 4x4 matrix; a new Matrix() is all zeros, Matrix.Identity is the identity.</summary>
    [Serializable]
    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public static Matrix Identity
        {
            get
            {
                Matrix m = new Matrix();
                m.M11 = m.M22 = m.M33 = m.M44 = 1f;
                return m;
            }
        }

        public static Matrix Multiply(Matrix left, Matrix right)
        {
            float[,] a = left.ToArray(), b = right.ToArray(), r = new float[4, 4];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
            return FromArray(r);
        }

        public static Matrix operator *(Matrix left, Matrix right)
        {
            return Multiply(left, right);
        }

        /// <summary>Replaces this matrix by its inverse (Gauss-Jordan with partial pivoting; a
        /// singular matrix is left unchanged, as D3DXMatrixInverse returns no result then).</summary>
        public void Invert()
        {
            double[,] a = new double[4, 8];
            float[,] m = ToArray();
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                    a[i, j] = m[i, j];
                a[i, i + 4] = 1;
            }
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int row = col + 1; row < 4; row++)
                    if (Math.Abs(a[row, col]) > Math.Abs(a[pivot, col]))
                        pivot = row;
                if (Math.Abs(a[pivot, col]) < 1e-12)
                    return;
                for (int j = 0; j < 8; j++)
                {
                    double t = a[col, j]; a[col, j] = a[pivot, j]; a[pivot, j] = t;
                }
                double p = a[col, col];
                for (int j = 0; j < 8; j++)
                    a[col, j] /= p;
                for (int row = 0; row < 4; row++)
                {
                    if (row == col) continue;
                    double f = a[row, col];
                    if (f == 0) continue;
                    for (int j = 0; j < 8; j++)
                        a[row, j] -= f * a[col, j];
                }
            }
            float[,] r = new float[4, 4];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    r[i, j] = (float)a[i, j + 4];
            this = FromArray(r);
        }

        public static Matrix Invert(Matrix source)
        {
            source.Invert();
            return source;
        }

        public static Matrix Translation(float offsetX, float offsetY, float offsetZ)
        {
            Matrix m = Identity;
            m.M41 = offsetX;
            m.M42 = offsetY;
            m.M43 = offsetZ;
            return m;
        }

        public static Matrix Scaling(float sx, float sy, float sz)
        {
            Matrix m = Identity;
            m.M11 = sx;
            m.M22 = sy;
            m.M33 = sz;
            return m;
        }

        public static Matrix RotationX(float angle)
        {
            float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
            Matrix m = Identity;
            m.M22 = c; m.M23 = s;
            m.M32 = -s; m.M33 = c;
            return m;
        }

        public static Matrix RotationY(float angle)
        {
            float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
            Matrix m = Identity;
            m.M11 = c; m.M13 = -s;
            m.M31 = s; m.M33 = c;
            return m;
        }

        public static Matrix RotationZ(float angle)
        {
            float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
            Matrix m = Identity;
            m.M11 = c; m.M12 = s;
            m.M21 = -s; m.M22 = c;
            return m;
        }

        public static Matrix RotationQuaternion(Quaternion quat)
        {
            float x = quat.X, y = quat.Y, z = quat.Z, w = quat.W;
            Matrix m = Identity;
            m.M11 = 1 - 2 * (y * y + z * z); m.M12 = 2 * (x * y + z * w); m.M13 = 2 * (x * z - y * w);
            m.M21 = 2 * (x * y - z * w); m.M22 = 1 - 2 * (x * x + z * z); m.M23 = 2 * (y * z + x * w);
            m.M31 = 2 * (x * z + y * w); m.M32 = 2 * (y * z - x * w); m.M33 = 1 - 2 * (x * x + y * y);
            return m;
        }

        /// <summary>Left-handed view matrix looking from cameraPosition at cameraTarget.</summary>
        public static Matrix LookAtLH(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            Vector3 zaxis = Vector3.Normalize(cameraTarget - cameraPosition);
            Vector3 xaxis = Vector3.Normalize(Vector3.Cross(cameraUpVector, zaxis));
            Vector3 yaxis = Vector3.Cross(zaxis, xaxis);
            Matrix m = Identity;
            m.M11 = xaxis.X; m.M12 = yaxis.X; m.M13 = zaxis.X;
            m.M21 = xaxis.Y; m.M22 = yaxis.Y; m.M23 = zaxis.Y;
            m.M31 = xaxis.Z; m.M32 = yaxis.Z; m.M33 = zaxis.Z;
            m.M41 = -Vector3.Dot(xaxis, cameraPosition);
            m.M42 = -Vector3.Dot(yaxis, cameraPosition);
            m.M43 = -Vector3.Dot(zaxis, cameraPosition);
            return m;
        }

        /// <summary>Left-handed perspective projection (fieldOfViewY in radians, depth to 0..1).</summary>
        public static Matrix PerspectiveFovLH(float fieldOfViewY, float aspectRatio, float znearPlane, float zfarPlane)
        {
            float yScale = (float)(1.0 / Math.Tan(fieldOfViewY / 2.0));
            Matrix m = new Matrix();
            m.M11 = yScale / aspectRatio;
            m.M22 = yScale;
            m.M33 = zfarPlane / (zfarPlane - znearPlane);
            m.M34 = 1f;
            m.M43 = -znearPlane * zfarPlane / (zfarPlane - znearPlane);
            return m;
        }

        private float[,] ToArray()
        {
            return new float[,] { { M11, M12, M13, M14 }, { M21, M22, M23, M24 }, { M31, M32, M33, M34 }, { M41, M42, M43, M44 } };
        }

        private static Matrix FromArray(float[,] r)
        {
            Matrix m;
            m.M11 = r[0, 0]; m.M12 = r[0, 1]; m.M13 = r[0, 2]; m.M14 = r[0, 3];
            m.M21 = r[1, 0]; m.M22 = r[1, 1]; m.M23 = r[1, 2]; m.M24 = r[1, 3];
            m.M31 = r[2, 0]; m.M32 = r[2, 1]; m.M33 = r[2, 2]; m.M34 = r[2, 3];
            m.M41 = r[3, 0]; m.M42 = r[3, 1]; m.M43 = r[3, 2]; m.M44 = r[3, 3];
            return m;
        }
    }
}
