// Stand-in for the Unity engine: input. The host sets touches, buttons ("Fire1"/"Fire2") and keys;
// GetButtonDown/Up and GetKeyDown report the frame that follows the change.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        internal Touch(Vector2 position) { this.position = position; }
        public Vector2 position { get; }
    }

    public class Input
    {
        static Touch[] current = new Touch[0];
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();

        public static Touch[] touches => (Touch[])current.Clone();
        /// <summary>
        /// An unknown button name gives false here, while Unity throws.
        /// </summary>
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// Button 0 reads Fire1 and any other number reads Fire2, while Unity reads the mouse
        /// buttons themselves.
        /// </summary>
        public static bool GetMouseButton(int button) => held.Contains(button == 0 ? "Fire1" : "Fire2");
        public static void ResetInputAxes() { down.Clear(); up.Clear(); keysDown.Clear(); }

        // host-facing
        public static void SetTouches(params Vector2[] positions)
        {
            current = new Touch[positions.Length];
            for (int i = 0; i < positions.Length; i++) current[i] = new Touch(positions[i]);
        }

        public static void SetButton(string name, bool held)
        {
            if (held ? Input.held.Add(name) : Input.held.Remove(name)) (held ? down : up).Add(name);
        }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held ? keysHeld.Add(key) : keysHeld.Remove(key)) { if (held) keysDown.Add(key); }
        }

        internal static void EndFrame() => ResetInputAxes();

        internal static void Clear()
        {
            current = new Touch[0];
            held.Clear();
            keysHeld.Clear();
            ResetInputAxes();
        }
    }
}
