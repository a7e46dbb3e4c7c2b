// Stand-in for XNA 4.0: the value types that the game computes with.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public static Vector2 Zero { get { return new Vector2(0, 0); } }

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        /// <summary>
        /// Only component-wise products exist here; XNA's Vector2 can also be multiplied by a
        /// float, divided and negated, which this stub cannot do.
        /// </summary>
        public static Vector2 operator *(Vector2 a, Vector2 b) { return new Vector2(a.X * b.X, a.Y * b.Y); }
        public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is Vector2 && this == (Vector2)obj; }
        public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode(); }
    }

    public struct Vector4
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

        public bool Intersects(Rectangle other)
        {
            return other.X < X + Width && X < other.X + other.Width && other.Y < Y + Height && Y < other.Y + other.Height;
        }
    }

    public struct Color
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public static Color White { get { return new Color(new Vector4(1, 1, 1, 1)); } }
        public static Color Yellow { get { return new Color(new Vector4(1, 1, 0, 1)); } }
        public static Color Black { get { return new Color(new Vector4(0, 0, 0, 1)); } }

        /// <summary>
        /// XNA's Color also has constructors taking bytes, ints or floats; this stub offers only
        /// Vector4.
        /// </summary>
        public Color(Vector4 color)
        {
            R = ToByte(color.X);
            G = ToByte(color.Y);
            B = ToByte(color.Z);
            A = ToByte(color.W);
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(Math.Max(0, Math.Min(1, value)) * 255);
        }
    }
}
