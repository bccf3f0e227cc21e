// Stand-in for the Unity engine: plain values, time, random numbers, logging and the inspector attributes.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        // As in Unity, two vectors are equal when they are closer than about 1e-5.
        public static bool operator ==(Vector3 a, Vector3 b) => Dot(a - b, a - b) < 9.999999E-11f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y, z);

        public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt(Dot(a - b, a - b));

        internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    }

    // Rotations are kept as Euler angles on the Transform; a Quaternion is only a stored value.
    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>
        /// Seeds the generator so that a run can be repeated.
        /// </summary>
        public static void InitState(int seed) { random = new System.Random(seed); }

        /// <summary>
        /// An int from min to max, max excluded.
        /// </summary>
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);

        /// <summary>
        /// A float from min to max, both ends included.
        /// </summary>
        public static float Range(float min, float max) => min + (max - min) * random.Next(16777217) / 16777216f;

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 point;
                do point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                while (Vector3.Dot(point, point) > 1);
                return point;
            }
        }
    }

    public static class Time
    {
        // Both are scaled by timeScale; the engine's frame loop advances them.
        public static float time;
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
