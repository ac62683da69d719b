// Plain stand-in for Unity's math types (UnityEngine): vectors, quaternions, colours, Mathf.
using System;

namespace UnityEngine;

public record struct Vector2(float x, float y)
{
    public static Vector2 zero => default;

    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
}

/// <summary>
/// The record's == compares components exactly, while Unity's Vector3 == treats vectors within a
/// tiny distance as equal.
/// </summary>
public record struct Vector3(float x, float y, float z)
{
    public static Vector3 zero => default;
    public static Vector3 one => new(1, 1, 1);
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 right => new(1, 0, 0);
    public static Vector3 forward => new(0, 0, 1);

    /// <summary>
    /// Any index other than 0 or 1 gives z here, whereas Unity throws IndexOutOfRangeException for
    /// indices outside 0 to 2.
    /// </summary>
    public float this[int i] => i == 0 ? x : i == 1 ? y : z;
    public float sqrMagnitude => Dot(this, this);
    public float magnitude => MathF.Sqrt(sqrMagnitude);
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    public void Normalize() => this = normalized;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);

    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

    public static Vector3 Cross(Vector3 a, Vector3 b)
        => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

    /// <summary>
    /// A zero plane normal divides by zero here and yields NaN components, while Unity returns the
    /// vector unchanged in that case.
    /// </summary>
    public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal)
        => vector - planeNormal * (Dot(vector, planeNormal) / planeNormal.sqrMagnitude);

    public static Vector3 ClampMagnitude(Vector3 vector, float maxLength)
        => vector.magnitude > maxLength ? vector.normalized * maxLength : vector;

    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public readonly record struct Vector3Int(int x, int y, int z);

public struct Quaternion
{
    private System.Numerics.Quaternion _value;

    public static Quaternion identity => new() { _value = System.Numerics.Quaternion.Identity };

    // Unity's order: around z, then x, then y (degrees)
    public static Quaternion Euler(float x, float y, float z)
        => new() { _value = System.Numerics.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180f, x * MathF.PI / 180f, z * MathF.PI / 180f) };

    public static Quaternion Inverse(Quaternion rotation) => new() { _value = System.Numerics.Quaternion.Inverse(rotation._value) };

    public static Vector3 operator *(Quaternion rotation, Vector3 point)
    {
        var rotated = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(point.x, point.y, point.z), rotation._value);
        return new Vector3(rotated.X, rotated.Y, rotated.Z);
    }
}

public record struct Color(float r, float g, float b, float a = 1f)
{
    public static Color white => new(1, 1, 1);
    public static Color black => new(0, 0, 0);

    /// <summary>
    /// t is not clamped, so values outside 0 to 1 extrapolate, unlike Unity's Color.Lerp, which
    /// clamps t to that range.
    /// </summary>
    public static Color Lerp(Color from, Color to, float t)
        => new(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
}

public static class Mathf
{
    public static float Abs(float f) => Math.Abs(f);
    public static float Min(float a, float b) => Math.Min(a, b);
    public static float Max(float a, float b) => Math.Max(a, b);
    public static int Max(int a, int b) => Math.Max(a, b);
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    public static float Sqrt(float f) => MathF.Sqrt(f);
    public static int RoundToInt(float f) => (int)MathF.Round(f);
    public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
}
