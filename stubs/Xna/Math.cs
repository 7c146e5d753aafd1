// Plain headless stand-in for XNA Framework 3.1: math types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using SN = System.Numerics;

namespace Microsoft.Xna.Framework {
    public struct Vector2 {
        public float X, Y;
        public Vector2(float x, float y) { X = x; Y = y; }
        public static Vector2 Zero => new Vector2(0, 0);
    }

    public struct Vector3 {
        public float X, Y, Z;
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        internal SN.Vector3 S => Unsafe.As<Vector3, SN.Vector3>(ref this);
        internal static Vector3 From(SN.Vector3 v) => Unsafe.As<SN.Vector3, Vector3>(ref v);

        public static Vector3 Zero => new Vector3(0, 0, 0);
        public static Vector3 Up => new Vector3(0, 1, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.S + b.S);
        public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.S - b.S);
        public static Vector3 operator -(Vector3 a) => From(-a.S);
        public static Vector3 operator *(Vector3 a, float s) => From(a.S * s);
        public static Vector3 operator *(float s, Vector3 a) => a * s;
        public static Vector3 operator /(Vector3 a, float s) => From(a.S / s);
        public static bool operator ==(Vector3 a, Vector3 b) => a.S == b.S;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object obj) => obj is Vector3 v && v == this;
        public override int GetHashCode() => HashCode.Combine(X, Y, Z);

        public float Length() => S.Length();
        public static float Distance(Vector3 a, Vector3 b) => SN.Vector3.Distance(a.S, b.S);
        public static Vector3 Normalize(Vector3 v) => v / v.Length();
        public static Vector3 Transform(Vector3 v, Matrix m) => From(SN.Vector3.Transform(v.S, m.S));
        public static void Max(ref Vector3 a, ref Vector3 b, out Vector3 r) => r = From(SN.Vector3.Max(a.S, b.S));
        public static void Min(ref Vector3 a, ref Vector3 b, out Vector3 r) => r = From(SN.Vector3.Min(a.S, b.S));
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{{X:{0} Y:{1} Z:{2}}}", X, Y, Z);
    }

    public struct Matrix {
        public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;
        internal SN.Matrix4x4 S => Unsafe.As<Matrix, SN.Matrix4x4>(ref this);
        internal static Matrix From(SN.Matrix4x4 m) => Unsafe.As<SN.Matrix4x4, Matrix>(ref m);
        public static Matrix Identity => From(SN.Matrix4x4.Identity);
        public static Matrix operator *(Matrix a, Matrix b) => From(a.S * b.S);
        public static Matrix CreateTranslation(Vector3 p) => From(SN.Matrix4x4.CreateTranslation(p.S));
        public static Matrix CreateScale(float s) => From(SN.Matrix4x4.CreateScale(s));
        public static Matrix CreateRotationY(float r) => From(SN.Matrix4x4.CreateRotationY(r));
        public static Matrix CreateLookAt(Vector3 position, Vector3 target, Vector3 up) =>
            From(SN.Matrix4x4.CreateLookAt(position.S, target.S, up.S));
        public static Matrix CreatePerspectiveFieldOfView(float fov, float aspect, float near, float far) =>
            From(SN.Matrix4x4.CreatePerspectiveFieldOfView(fov, aspect, near, far));
    }

    public struct BoundingBox {
        public Vector3 Min, Max;
        public BoundingBox(Vector3 min, Vector3 max) { Min = min; Max = max; }
        public Vector3[] GetCorners() {
            Vector3[] c = new Vector3[8];
            // Bit 0 of i picks X, bit 1 picks Y and bit 2 picks Z from Min or Max. This gives the
            // same eight points as XNA but in a different order.
            for (int i = 0; i < 8; i++) c[i] = new Vector3((i & 1) == 0 ? Min.X : Max.X, (i & 2) == 0 ? Min.Y : Max.Y, (i & 4) == 0 ? Min.Z : Max.Z);
            return c;
        }
        public static BoundingBox CreateFromPoints(IEnumerable<Vector3> points) {
            // With no points this returns an all-zero box, while XNA throws.
            BoundingBox b = new BoundingBox();
            bool first = true;
            foreach (Vector3 p in points) {
                b = first ? new BoundingBox(p, p) : new BoundingBox(Vector3.From(SN.Vector3.Min(b.Min.S, p.S)), Vector3.From(SN.Vector3.Max(b.Max.S, p.S)));
                first = false;
            }
            return b;
        }
    }

    public struct BoundingSphere {
        public Vector3 Center;
        public float Radius;
        public BoundingSphere(Vector3 center, float radius) { Center = center; Radius = radius; }
        public bool Intersects(BoundingBox box) {
            Vector3 c = Center;
            Vector3.Max(ref c, ref box.Min, out c);
            Vector3.Min(ref c, ref box.Max, out c);
            return Vector3.Distance(c, Center) <= Radius;
        }
        public bool Intersects(BoundingSphere o) => Vector3.Distance(Center, o.Center) <= Radius + o.Radius;
        public BoundingSphere Transform(Matrix m) {
            float sx = m.M11 * m.M11 + m.M12 * m.M12 + m.M13 * m.M13;
            float sy = m.M21 * m.M21 + m.M22 * m.M22 + m.M23 * m.M23;
            float sz = m.M31 * m.M31 + m.M32 * m.M32 + m.M33 * m.M33;
            return new BoundingSphere(Vector3.Transform(Center, m), Radius * (float)Math.Sqrt(Math.Max(sx, Math.Max(sy, sz))));
        }
        /// <summary>
        /// Uses the centre of the points' bounding box and the distance to the farthest point. This
        /// can give a different sphere from XNA's own CreateFromPoints.
        /// </summary>
        internal static BoundingSphere CreateFromPoints(IEnumerable<Vector3> points) {
            BoundingBox b = BoundingBox.CreateFromPoints(points);
            Vector3 c = (b.Min + b.Max) / 2;
            float r = 0;
            foreach (Vector3 p in points) r = Math.Max(r, Vector3.Distance(c, p));
            return new BoundingSphere(c, r);
        }
    }

    public class BoundingFrustum {
        readonly SN.Vector4[] planes;
        public BoundingFrustum(Matrix m) {
            SN.Vector4 c1 = new SN.Vector4(m.M11, m.M21, m.M31, m.M41), c2 = new SN.Vector4(m.M12, m.M22, m.M32, m.M42);
            SN.Vector4 c3 = new SN.Vector4(m.M13, m.M23, m.M33, m.M43), c4 = new SN.Vector4(m.M14, m.M24, m.M34, m.M44);
            planes = new SN.Vector4[] { c4 + c1, c4 - c1, c4 + c2, c4 - c2, c3, c4 - c3 };
        }
        public bool Intersects(BoundingBox b) {
            foreach (SN.Vector4 p in planes) {
                float x = p.X >= 0 ? b.Max.X : b.Min.X, y = p.Y >= 0 ? b.Max.Y : b.Min.Y, z = p.Z >= 0 ? b.Max.Z : b.Min.Z;
                if (p.X * x + p.Y * y + p.Z * z + p.W < 0) return false;
            }
            return true;
        }
    }

    public struct Color {
        public byte R, G, B, A;
        public Color(byte r, byte g, byte b) { R = r; G = g; B = b; A = 255; }
        uint P => (uint)(R << 24 | G << 16 | B << 8 | A);
        public static Color White => new Color(255, 255, 255);
        public static Color Black => new Color(0, 0, 0);
        public static Color Red => new Color(255, 0, 0);
        public static Color Green => new Color(0, 128, 0);
        public static Color Blue => new Color(0, 0, 255);
        public static Color Yellow => new Color(255, 255, 0);
        /// <summary>
        /// Prints one of the six names when all four bytes match, else (R,G,B,A); XNA prints the
        /// {R: G: B: A:} form for every colour. For example, new Color(0,128,0) prints Green.
        /// </summary>
        public override string ToString() {
            string[] names = { "White", "Black", "Red", "Green", "Blue", "Yellow" };
            Color[] colors = { White, Black, Red, Green, Blue, Yellow };
            for (int i = 0; i < names.Length; i++) if (colors[i].P == P) return names[i];
            return "(" + R + "," + G + "," + B + "," + A + ")";
        }
    }

    public struct Rectangle {
        public int X, Y, Width, Height;
        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
    }

    public struct Point {
        public int X, Y;
        public Point(int x, int y) { X = x; Y = y; }
    }
}
