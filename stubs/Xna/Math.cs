// Stand-in for the XNA Framework 3.1 math types (Vector2, Vector3, Vector4, Matrix, Rectangle,
// MathHelper) and PlayerIndex: only the members ArkX calls, with XNA's semantics (mutable fields,
// row vectors). The matrix work is handed to System.Numerics, which has the same layout. There is
// no Quaternion, Point, BoundingBox or any other XNA math type.
using System;
using System.Numerics;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    public static class MathHelper
    {
        public const float PiOver4 = (float)(Math.PI / 4);
    }

    public struct Vector2 : IEquatable<Vector2>
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 Zero { get { return new Vector2(0, 0); } }
        public static Vector2 UnitX { get { return new Vector2(1, 0); } }
        public static Vector2 UnitY { get { return new Vector2(0, 1); } }

        public float Length()
        {
            return (float)Math.Sqrt(X * X + Y * Y);
        }

        /// <summary>Divides by the length in place; a zero vector gives non-finite values.</summary>
        public void Normalize()
        {
            float inv = 1f / Length();
            X *= inv;
            Y *= inv;
        }

        public static float Dot(Vector2 a, Vector2 b)
        {
            return a.X * b.X + a.Y * b.Y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator -(Vector2 a) { return new Vector2(-a.X, -a.Y); }
        public static Vector2 operator *(Vector2 a, float s) { return new Vector2(a.X * s, a.Y * s); }
        public static Vector2 operator *(float s, Vector2 a) { return new Vector2(a.X * s, a.Y * s); }
        public static Vector2 operator /(Vector2 a, float s) { return new Vector2(a.X / s, a.Y / s); }
        public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

        public bool Equals(Vector2 other) { return this == other; }
        public override bool Equals(object obj) { return obj is Vector2 && this == (Vector2)obj; }
        public override int GetHashCode() { return HashCode.Combine(X, Y); }
        public override string ToString() { return "{X:" + X + " Y:" + Y + "}"; }
    }

    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 Zero { get { return new Vector3(0, 0, 0); } }

        public void Normalize()
        {
            float inv = 1f / (float)Math.Sqrt(X * X + Y * Y + Z * Z);
            X *= inv;
            Y *= inv;
            Z *= inv;
        }

        internal System.Numerics.Vector3 ToNumerics() { return new System.Numerics.Vector3(X, Y, Z); }
    }

    public struct Vector4 : IEquatable<Vector4>
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public static Vector4 Zero { get { return new Vector4(0, 0, 0, 0); } }

        /// <summary>
        /// Cubic ease between a and b: the amount is clamped to 0..1, eased as t*t*(3-2t), and
        /// then each component is interpolated.
        /// </summary>
        public static Vector4 SmoothStep(Vector4 a, Vector4 b, float amount)
        {
            float t = Math.Clamp(amount, 0f, 1f);
            t = t * t * (3f - 2f * t);
            return new Vector4(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t,
                               a.Z + (b.Z - a.Z) * t, a.W + (b.W - a.W) * t);
        }

        public static bool operator ==(Vector4 a, Vector4 b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z && a.W == b.W; }
        public static bool operator !=(Vector4 a, Vector4 b) { return !(a == b); }

        public bool Equals(Vector4 other) { return this == other; }
        public override bool Equals(object obj) { return obj is Vector4 && this == (Vector4)obj; }
        public override int GetHashCode() { return HashCode.Combine(X, Y, Z, W); }
        public override string ToString() { return "{X:" + X + " Y:" + Y + " Z:" + Z + " W:" + W + "}"; }
    }

    /// <summary>
    /// Row-major 4x4 matrix for row vectors, so a * b applies a, then b; the translation sits in
    /// M41..M43.
    /// </summary>
    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public static Matrix Identity { get { return From(Matrix4x4.Identity); } }

        public static Matrix CreateTranslation(float x, float y, float z)
        {
            return From(Matrix4x4.CreateTranslation(x, y, z));
        }

        public static Matrix CreateScale(float x, float y, float z)
        {
            return From(Matrix4x4.CreateScale(x, y, z));
        }

        public static Matrix CreateScale(float scale)
        {
            return From(Matrix4x4.CreateScale(scale));
        }

        public static Matrix CreateRotationX(float radians) { return From(Matrix4x4.CreateRotationX(radians)); }
        public static Matrix CreateRotationY(float radians) { return From(Matrix4x4.CreateRotationY(radians)); }
        public static Matrix CreateRotationZ(float radians) { return From(Matrix4x4.CreateRotationZ(radians)); }

        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float near, float far)
        {
            return From(Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, near, far));
        }

        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 target, Vector3 up)
        {
            return From(Matrix4x4.CreateLookAt(cameraPosition.ToNumerics(), target.ToNumerics(), up.ToNumerics()));
        }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            return From(a.ToNumerics() * b.ToNumerics());
        }

        private Matrix4x4 ToNumerics()
        {
            return new Matrix4x4(M11, M12, M13, M14, M21, M22, M23, M24,
                                 M31, M32, M33, M34, M41, M42, M43, M44);
        }

        private static Matrix From(Matrix4x4 m)
        {
            return new Matrix
            {
                M11 = m.M11, M12 = m.M12, M13 = m.M13, M14 = m.M14,
                M21 = m.M21, M22 = m.M22, M23 = m.M23, M24 = m.M24,
                M31 = m.M31, M32 = m.M32, M33 = m.M33, M34 = m.M34,
                M41 = m.M41, M42 = m.M42, M43 = m.M43, M44 = m.M44
            };
        }
    }

    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int Left { get { return X; } }
        public int Right { get { return X + Width; } }
        public int Top { get { return Y; } }
        public int Bottom { get { return Y + Height; } }

        /// <summary>True when the two areas overlap; rectangles that only share an edge do not.</summary>
        public bool Intersects(Rectangle other)
        {
            return other.Left < Right && Left < other.Right && other.Top < Bottom && Top < other.Bottom;
        }

        public void Offset(int offsetX, int offsetY)
        {
            X += offsetX;
            Y += offsetY;
        }
    }
}
