// Stand-in for the Unity engine: Input, Touch, TouchPhase and KeyCode, the device input. There is no device: the host
// (a test or the example) sets the touches, the mouse, the keys and the axes before stepping a frame with EngineLoop.Step.
// Touches and axes last one frame; the mouse position and button and the keys stay until set again. GetMouseButtonDown,
// GetMouseButtonUp and GetKeyDown are true only in the frame in which the button or key changed.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>The keys the scripts ask about (the Android back button is Escape).</summary>
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;

        public Touch(int fingerId, Vector2 position, TouchPhase phase)
        {
            this.fingerId = fingerId;
            this.position = position;
            this.phase = phase;
        }
    }

    public static class Input
    {
        static Touch[] currentTouches = new Touch[0];
        static Vector3 currentMousePosition;
        static bool mouseButton;
        static bool previousMouseButton;
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> previousKeys = new HashSet<KeyCode>();

        #region Read by the scripts

        public static int touchCount
        {
            get { return currentTouches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])currentTouches.Clone(); }
        }

        public static Vector3 mousePosition
        {
            get { return currentMousePosition; }
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseButton;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseButton && !previousMouseButton;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && !mouseButton && previousMouseButton;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key) && !previousKeys.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        #endregion

        #region Set by the host

        /// <summary>Sets the touches of the next frame; they are gone in the frame after unless set again.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            currentTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        }

        /// <summary>Sets the mouse position (in pixels) and whether the left button (0) is held; both stay until set again.</summary>
        public static void SetMouse(Vector3 position, bool button0Down)
        {
            currentMousePosition = position;
            mouseButton = button0Down;
        }

        /// <summary>Sets whether a key is held; it stays so until set again (GetKeyDown is true in the first frame it is held).</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                keys.Add(key);
            }
            else
            {
                keys.Remove(key);
            }
        }

        /// <summary>Sets the value of an axis such as "Mouse ScrollWheel" for the next frame only.</summary>
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        #endregion

        internal static void EndFrame()
        {
            previousMouseButton = mouseButton;
            previousKeys.Clear();
            previousKeys.UnionWith(keys);
            currentTouches = new Touch[0];
            axes.Clear();
        }

        internal static void Reset()
        {
            currentTouches = new Touch[0];
            currentMousePosition = Vector3.zero;
            mouseButton = false;
            previousMouseButton = false;
            keys.Clear();
            previousKeys.Clear();
            axes.Clear();
        }
    }
}
