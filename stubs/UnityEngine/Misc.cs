// Stand-in for UnityEngine's small statics, attributes and enums (engine, not rebuilt): Time, Debug, Application, Screen, Random.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time;
        internal static int s_frame;
        public static float time => (float)s_time;
        /// <summary>
        /// Returns the same simulated clock as time, while Unity's counts real seconds since
        /// startup, unaffected by pauses or time scale.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_time;
        public static float deltaTime => Engine.Delta;
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, Android = 11 }

    public static class Application
    {
        static string s_dataPath;
        /// <summary>
        /// Fixed values whatever the host runs on: isEditor is false and platform is Android,
        /// unlike Unity, which reports the running platform.
        /// </summary>
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string persistentDataPath => Engine.DataPath;
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        // The repo's src/Assets, found by walking up from the program, else from the current directory.
        public static string dataPath
        {
            get
            {
                foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                {
                    for (var d = new DirectoryInfo(start); d != null && s_dataPath == null; d = d.Parent)
                    {
                        if (Directory.Exists(d.FullName + "/src/Assets")) s_dataPath = d.FullName + "/src/Assets";
                    }
                }
                return s_dataPath ?? "Assets";
            }
        }
        /// <summary>
        /// Only logs the URL, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Engine.Log("url " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 768 by 1024, unlike Unity, which reports the actual window or display.
        /// </summary>
        public static int width => 768;
        public static int height => 1024;
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0, so each run draws the same sequence, unlike Unity, whose generator is
        /// seeded differently per launch.
        /// </summary>
        internal static System.Random s_rng = new System.Random(0);
        public static int Range(int min, int max) => max <= min ? min : s_rng.Next(min, max);
        public static float Range(float min, float max) => min + (float)s_rng.NextDouble() * (max - min);
    }

    public enum TextureWrapMode { Repeat, Clamp }
    public enum FilterMode { Bilinear }
    public enum TextureFormat { ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 }
    public enum SpriteMeshType { FullRect, Tight }
    public enum CameraClearFlags { SolidColor = 2 }
    public enum HideFlags { None = 0, HideInHierarchy = 1 }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type t) { m_Type0 = t; }
    }
}
