// Stand-in for the engine's value types, with the members that the game and the stand-ins use.
using System;

namespace UnityEngine;

public struct Vector2 {
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);

    public static Vector2 zero => new Vector2(0, 0);
    public static Vector2 up => new Vector2(0, 1);
    public float magnitude => (float)Math.Sqrt(x * x + y * y);
    /// <summary>
    /// Any length above zero normalizes here; Unity gives zero for vectors shorter than a small
    /// epsilon.
    /// </summary>
    public Vector2 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;

    public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
    public static Vector2 Scale(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
}

public struct Vector3 {
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 down => new Vector3(0, -1, 0);
    public static Vector3 left => new Vector3(-1, 0, 0);
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public static Vector3 back => new Vector3(0, 0, -1);

    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;

    /// <summary>
    /// Prints x and y only, where Unity's Vector3 prints z as well.
    /// </summary>
    public override string ToString() => $"({x:0.00}, {y:0.00})";
}

// A turn about z, in degrees: the only axis that a 2D game turns about.
public struct Quaternion {
    public float angle;

    public Quaternion(float angle) => this.angle = angle;

    public static Quaternion identity => new Quaternion(0);

    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.angle);
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.angle + b.angle);

    public static Vector3 operator *(Quaternion q, Vector3 v) {
        double r = q.angle * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
        return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
    }
}

public struct Color {
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

    public static Color red => new Color(1, 0, 0, 1);
    public static Color black => new Color(0, 0, 0, 1);
}
