// Stand-in for the Unity engine (no Unity here): vectors, rotations, Mathf, Random, Color, curves, rays and planes.
using System;
using System.Globalization;

namespace UnityEngine;

[Serializable]
public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) { this.x = x; this.y = y; }
}

[Serializable]
public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public Vector3(float x, float y) : this(x, y, 0f) { }

    public static Vector3 zero => default;
    public static Vector3 up => new Vector3(0f, 1f, 0f);
    public static Vector3 forward => new Vector3(0f, 0f, 1f);
    public static Vector3 back => new Vector3(0f, 0f, -1f);
    /// <summary>
    /// Internal in this stub, though Unity's Vector3.right is public.
    /// </summary>
    internal static Vector3 right => new Vector3(1f, 0f, 0f);

    public float sqrMagnitude => x * x + y * y + z * z;

    public float magnitude => (float)Math.Sqrt(sqrMagnitude);

    public Vector3 normalized
    {
        get
        {
            float m = magnitude;
            return m > 1e-5f ? this / m : zero;
        }
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

    // Equal when less than 1e-5 apart, as in the engine.
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

    public static float SqrMagnitude(Vector3 v) => v.sqrMagnitude;
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

    /// <summary>
    /// Internal here, though Unity's Vector3.Cross is public.
    /// </summary>
    internal static Vector3 Cross(Vector3 a, Vector3 b) =>
        new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        Vector3 diff = target - current;
        float dist = diff.magnitude;
        return dist <= maxDistanceDelta || dist == 0f ? target : current + diff / dist * maxDistanceDelta;
    }

    public override bool Equals(object other) => other is Vector3 v && x == v.x && y == v.y && z == v.z;
    public override int GetHashCode() => HashCode.Combine(x, y, z);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
}

[Serializable]
public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var u = new Vector3(q.x, q.y, q.z);
        Vector3 t = Vector3.Cross(u, v) * 2f;
        return v + t * q.w + Vector3.Cross(u, t);
    }

    public static Quaternion Inverse(Quaternion q)
    {
        float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
        return n > 0f ? new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n) : q;
    }

    // Up is Vector3.up (a turn about y, then a tilt about x); a zero forward gives identity.
    public static Quaternion LookRotation(Vector3 forward)
    {
        if (forward.sqrMagnitude < 1e-12f)
            return identity;
        Vector3 f = forward.normalized;
        double yaw = Math.Atan2(f.x, f.z) / 2, pitch = -Math.Asin(Math.Clamp(f.y, -1f, 1f)) / 2;
        return new Quaternion(0f, (float)Math.Sin(yaw), 0f, (float)Math.Cos(yaw))
            * new Quaternion((float)Math.Sin(pitch), 0f, 0f, (float)Math.Cos(pitch));
    }

    // Normalised lerp of the components along the shorter way; t is clamped to 0..1.
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
    {
        t = Mathf.Clamp01(t);
        float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0f ? -1f : 1f;
        var q = new Quaternion(
            a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t,
            a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t);
        float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
        return n > 1e-12f ? new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n) : identity;
    }
}

public static class Mathf
{
    public const float PI = (float)Math.PI;
    public static readonly float Epsilon = float.Epsilon;

    public static float Sin(float f) => (float)Math.Sin(f);
    public static float Cos(float f) => (float)Math.Cos(f);
    public static float Max(float a, float b) => a > b ? a : b;
    public static int Max(int a, int b) => a > b ? a : b;
    public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    public static float Clamp01(float value) => Clamp(value, 0f, 1f);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float Ceil(float f) => (float)Math.Ceiling(f);

    public static float PingPong(float t, float length)
    {
        float l2 = length * 2f;
        float r = Clamp(t - (float)Math.Floor(t / l2) * l2, 0f, l2);
        return length - Math.Abs(r - length);
    }
}

// One generator with a fixed seed, so runs repeat; Engine.Reset seeds it again.
public static class Random
{
    const int Seed = 12345;
    static System.Random generator = new System.Random(Seed);

    internal static void Reseed() => generator = new System.Random(Seed);

    public static int Range(int minInclusive, int maxExclusive) =>
        maxExclusive <= minInclusive ? minInclusive : generator.Next(minInclusive, maxExclusive);

    public static float Range(float minInclusive, float maxInclusive) =>
        minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);

    /// <summary>
    /// NextDouble stays below 1, so this never returns 1.0, while Unity's Random.value range
    /// includes 1.0.
    /// </summary>
    public static float value => (float)generator.NextDouble();
}

[Serializable]
public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

    public Color(float r, float g, float b) : this(r, g, b, 1f) { }

    public static Color white => new Color(1f, 1f, 1f, 1f);
}

[Serializable]
public struct Keyframe
{
    public float time;
    public float value;

    public Keyframe(float time, float value) { this.time = time; this.value = value; }
}

[Serializable]
public class AnimationCurve
{
    public Keyframe[] keys = new Keyframe[0];

    public AnimationCurve() { }

    public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

    // Linear between the keys sorted by time, holding the end values; no keys gives 0.
    public float Evaluate(float time)
    {
        // Keys carry no tangents here, so the curve is straight between keys; Unity interpolates
        // with each key's in and out tangents.
        if (keys == null || keys.Length == 0)
            return 0f;
        var k = (Keyframe[])keys.Clone();
        Array.Sort(k, (p, q) => p.time.CompareTo(q.time));
        if (time <= k[0].time)
            return k[0].value;
        for (int i = 1; i < k.Length; i++)
        {
            if (time <= k[i].time)
            {
                float span = k[i].time - k[i - 1].time;
                return span > 0f ? k[i - 1].value + (k[i].value - k[i - 1].value) * (time - k[i - 1].time) / span : k[i].value;
            }
        }
        return k[k.Length - 1].value;
    }
}

public struct Ray
{
    public Ray(Vector3 origin, Vector3 direction)
    {
        this.origin = origin;
        this.direction = direction.normalized;
    }

    public Vector3 origin { get; }

    public Vector3 direction { get; }

    public Vector3 GetPoint(float distance) => origin + direction * distance;
}

public struct Plane
{
    readonly Vector3 normal;
    readonly float distance;

    public Plane(Vector3 inNormal, Vector3 inPoint)
    {
        normal = inNormal.normalized;
        distance = -Vector3.Dot(normal, inPoint);
    }

    // False when the ray runs parallel to the plane or meets it behind its origin.
    public bool Raycast(Ray ray, out float enter)
    {
        float along = Vector3.Dot(ray.direction, normal);
        if (Math.Abs(along) < 1e-6f)
        {
            enter = 0f;
            return false;
        }
        enter = (-Vector3.Dot(ray.origin, normal) - distance) / along;
        return enter > 0f;
    }
}
