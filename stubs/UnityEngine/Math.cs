// Stand-in for Unity's engine (UnityEngine): vectors, quaternions, Mathf, Color, Random and AnimationCurve, written from the calls the game makes.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's, this Vector3 does not override ToString, so logging one prints its type name
    /// rather than its coordinates.
    /// </summary>
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);

        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => Mathf.Sqrt(sqrMagnitude);
        public Vector3 normalized => Normalize(this);

        public static Vector3 Normalize(Vector3 v)
        {
            float m = v.magnitude;
            return m > 1e-5f ? v / m : zero;
        }

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) =>
            new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public override bool Equals(object other) => other is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
        public override int GetHashCode() => HashCode.Combine(x, y, z);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2(0f, 0f);
        public float magnitude => Mathf.Sqrt(x * x + y * y);
        public Vector2 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1e-5f ? this / m : zero;
            }
        }

        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public static Quaternion AngleAxis(float degrees, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            float h = degrees * Mathf.Deg2Rad * 0.5f;
            float s = (float)Math.Sin(h);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
        }

        public static Quaternion Euler(float x, float y, float z) =>
            AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            Vector3 vz = forward.normalized;
            // Unlike Unity, which logs that the look rotation viewing vector is zero before
            // returning identity, this stub returns identity without a message.
            if (vz.sqrMagnitude < 1e-10f)
            {
                return identity;
            }
            Vector3 vx = Vector3.Cross(up, vz);
            if (vx.sqrMagnitude < 1e-10f)
            {
                vx = Vector3.Cross(Vector3.forward, vz);
                if (vx.sqrMagnitude < 1e-10f)
                {
                    vx = Vector3.Cross(Vector3.right, vz);
                }
            }
            vx = vx.normalized;
            Vector3 vy = Vector3.Cross(vz, vx);
            float tr = vx.x + vy.y + vz.z, s;
            if (tr > 0f)
            {
                s = Mathf.Sqrt(tr + 1f) * 2f;
                return new Quaternion((vy.z - vz.y) / s, (vz.x - vx.z) / s, (vx.y - vy.x) / s, 0.25f * s);
            }
            if (vx.x > vy.y && vx.x > vz.z)
            {
                s = Mathf.Sqrt(1f + vx.x - vy.y - vz.z) * 2f;
                return new Quaternion(0.25f * s, (vy.x + vx.y) / s, (vz.x + vx.z) / s, (vy.z - vz.y) / s);
            }
            if (vy.y > vz.z)
            {
                s = Mathf.Sqrt(1f + vy.y - vx.x - vz.z) * 2f;
                return new Quaternion((vy.x + vx.y) / s, 0.25f * s, (vz.y + vy.z) / s, (vz.x - vx.z) / s);
            }
            s = Mathf.Sqrt(1f + vz.z - vx.x - vy.y) * 2f;
            return new Quaternion((vz.x + vx.z) / s, (vz.y + vy.z) / s, 0.25f * s, (vx.y - vy.x) / s);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0f)
            {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                dot = -dot;
            }
            float wa, wb;
            if (dot > 0.9995f)
            {
                wa = 1f - t;
                wb = t;
            }
            else
            {
                double th = Math.Acos(dot), sn = Math.Sin(th);
                wa = (float)(Math.Sin((1 - t) * th) / sn);
                wb = (float)(Math.Sin(t * th) / sn);
            }
            float rx = a.x * wa + b.x * wb, ry = a.y * wa + b.y * wb, rz = a.z * wa + b.z * wb, rw = a.w * wa + b.w * wb;
            float n = Mathf.Sqrt(rx * rx + ry * ry + rz * rz + rw * rw);
            return n > 0f ? new Quaternion(rx / n, ry / n, rz / n, rw / n) : identity;
        }

        public static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            return n > 0f ? new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n) : identity;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = 2f * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }

        public Vector3 eulerAngles
        {
            get
            {
                float m02 = 2f * (x * z + w * y), m10 = 2f * (x * y + w * z), m11 = 1f - 2f * (x * x + z * z);
                float m12 = 2f * (y * z - w * x), m22 = 1f - 2f * (x * x + y * y), cx = Mathf.Sqrt(m10 * m10 + m11 * m11);
                float ex = Mathf.Atan2(-m12, cx), ey = Mathf.Atan2(m02, m22), ez = Mathf.Atan2(m10, m11);
                if (cx < 3e-4f)
                {
                    ey = Mathf.Atan2(-2f * (x * z - w * y), 1f - 2f * (y * y + z * z));
                    ez = 0f;
                }
                return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
            }
        }

        private static float Wrap(float d)
        {
            d %= 360f;
            if (d < 0f)
            {
                d += 360f;
            }
            return d >= 360f || d == 0f ? 0f : d;
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Abs(float f) => Math.Abs(f);
        public static float Min(float a, float b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static float Max(params float[] values)
        {
            float m = values.Length > 0 ? values[0] : 0f;
            foreach (float v in values)
            {
                m = v > m ? v : m;
            }
            return m;
        }
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => Clamp(v, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public static Color white => new Color(1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f);
        public static Color green => new Color(0f, 1f, 0f);
    }

    public static class Random
    {
        private static int _Seed = Environment.TickCount;
        private static System.Random _Generator = new System.Random(_Seed);

        public static int seed
        {
            get => _Seed;
            set
            {
                _Seed = value;
                _Generator = new System.Random(value);
            }
        }

        public static float Range(float min, float max) => min + (max - min) * (float)(_Generator.Next(0x1000001) / (double)0x1000000);

        public static int Range(int min, int max) => max <= min ? min : _Generator.Next(min, max);
    }

    public class AnimationCurve
    {
        private float _T0, _V0, _T1, _V1;

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve { _T0 = timeStart, _V0 = valueStart, _T1 = timeEnd, _V1 = valueEnd };

        public float Evaluate(float time)
        {
            if (_T1 <= _T0)
            {
                return time < _T1 ? _V0 : _V1;
            }
            float t = Mathf.Clamp01((time - _T0) / (_T1 - _T0));
            return _V0 + (_V1 - _V0) * t * t * (3f - 2f * t);
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
    }
}
