// Stand-in for Unity engine: Input (touches, mouse and keys as the host sets them; down/up edges per frame), Touch, TouchPhase, KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity also has Stationary (2), a touch held still; this stub has no such phase.
    /// </summary>
    public enum TouchPhase { Began = 0, Moved = 1, Ended = 3, Canceled = 4 }

    public enum KeyCode { UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        static Touch[] _touches = new Touch[0];
        static Vector3 _mouse;
        static readonly bool[] _held = new bool[3], _wasHeld = new bool[3];
        static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>(), _prevKeys = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;
        public static Touch[] touches => (Touch[])_touches.Clone();
        public static int touchCount => _touches.Length;
        public static Touch GetTouch(int index) => _touches[index];
        public static Vector3 mousePosition => _mouse;

        public static bool GetMouseButtonDown(int button) => _held[button] && !_wasHeld[button];
        public static bool GetMouseButtonUp(int button) => !_held[button] && _wasHeld[button];
        public static bool GetKeyDown(KeyCode key) => _keys.Contains(key) && !_prevKeys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !_keys.Contains(key) && _prevKeys.Contains(key);

        #region Set by the host (not Unity API)
        // The touches seen during the next frames, until changed.
        public static void SetTouches(params Touch[] touches) => _touches = touches ?? new Touch[0];
        /// <summary>
        /// Only the left button is set, so buttons 1 and 2 never report down or up here, unlike
        /// Unity.
        /// </summary>
        public static void SetMouse(Vector3 position, bool leftHeld) { _mouse = position; _held[0] = leftHeld; }
        public static void SetKey(KeyCode key, bool held) { if (held) _keys.Add(key); else _keys.Remove(key); }

        // Called by the engine after each frame: this frame's state becomes the previous one.
        internal static void EndFrame()
        {
            System.Array.Copy(_held, _wasHeld, 3);
            _prevKeys.Clear();
            _prevKeys.UnionWith(_keys);
        }
        internal static void Reset()
        {
            _touches = new Touch[0]; _mouse = Vector3.zero;
            System.Array.Clear(_held, 0, 3); System.Array.Clear(_wasHeld, 0, 3); _keys.Clear(); _prevKeys.Clear();
        }
        #endregion
    }
}
