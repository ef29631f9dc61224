// Stand-in for Unity engine: Time (advanced by the host's fixed frame step), Application (save folder, URLs) and Screen (a fixed-size screen).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double _time, _unscaledTime;
        static float _timeScale = 1f;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)_time;
        public static float unscaledTime => (float)_unscaledTime;
        /// <summary>
        /// Unlike Unity, where this reads the real clock and also moves within a frame, here it
        /// equals unscaledTime and changes only when Advance steps it.
        /// </summary>
        public static float realtimeSinceStartup => (float)_unscaledTime;
        public static int frameCount { get; private set; }
        public static float timeScale
        {
            get => _timeScale;
            set { if (value < 0f) throw new ArgumentException("Time.timeScale can't be negative"); _timeScale = value; }
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * _timeScale;
            _unscaledTime += step;
            _time += deltaTime;
        }

        internal static void Reset() { _time = _unscaledTime = 0; _timeScale = 1f; frameCount = 0; deltaTime = unscaledDeltaTime = 0f; }
    }

    public enum ThreadPriority { BelowNormal = 1, High = 4 }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string dir = Engine.PersistentDataPath ?? Path.Combine(Path.GetTempPath(), "unity-standin-save");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        public static void OpenURL(string url)
        {
            // Unlike Unity, nothing is opened: the URL is only stored in Engine.OpenedURL and
            // logged.
            Engine.OpenedURL = url;
            Engine.Log("Application.OpenURL: " + url);
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; } = 1334;
        public static int height { get; } = 750;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
