// Stand-in for the Microsoft XNA Framework 3.1: the math types the game uses, computing real values.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 Zero { get { return new Vector2(0, 0); } }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator *(Vector2 v, float s) { return new Vector2(v.X * s, v.Y * s); }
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
    }

    /// <summary>
    /// Holds only scale and translation, the only matrices the game builds; products of such
    /// matrices stay of that form. Row vectors, as in XNA: a point is scaled, then translated.
    /// </summary>
    public struct Matrix
    {
        public float M11, M22, M33;
        public float M41, M42, M43;

        public static Matrix Identity { get { return CreateScale(new Vector3(1, 1, 1)); } }

        public static Matrix CreateTranslation(Vector3 position)
        {
            Matrix m = Identity;
            m.M41 = position.X;
            m.M42 = position.Y;
            m.M43 = position.Z;
            return m;
        }

        public static Matrix CreateScale(Vector3 scales)
        {
            return new Matrix { M11 = scales.X, M22 = scales.Y, M33 = scales.Z };
        }

        /// <summary>
        /// XNA multiplies full 4 × 4 matrices; this stub keeps only the diagonal and translation
        /// terms, which gives the same result for scale-and-translate matrices. Scale 2 with
        /// translation 10, times translation 5, gives scale 2 with translation 10 × 1 + 5 = 15.
        /// </summary>
        public static Matrix operator *(Matrix a, Matrix b)
        {
            return new Matrix
            {
                M11 = a.M11 * b.M11, M22 = a.M22 * b.M22, M33 = a.M33 * b.M33,
                M41 = a.M41 * b.M11 + b.M41, M42 = a.M42 * b.M22 + b.M42, M43 = a.M43 * b.M33 + b.M43
            };
        }
    }

    public struct Point
    {
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    public struct Rectangle : IEquatable<Rectangle>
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

        public static Rectangle Empty { get { return new Rectangle(); } }
        public int Left { get { return X; } }
        public int Right { get { return X + Width; } }
        public int Top { get { return Y; } }
        public int Bottom { get { return Y + Height; } }
        public Point Center { get { return new Point(X + Width / 2, Y + Height / 2); } }

        public bool Equals(Rectangle other)
        {
            return X == other.X && Y == other.Y && Width == other.Width && Height == other.Height;
        }
        public override bool Equals(object obj) { return obj is Rectangle && Equals((Rectangle)obj); }
        public override int GetHashCode() { return HashCode.Combine(X, Y, Width, Height); }
        public static bool operator ==(Rectangle a, Rectangle b) { return a.Equals(b); }
        public static bool operator !=(Rectangle a, Rectangle b) { return !a.Equals(b); }
    }
}
