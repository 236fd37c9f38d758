// Stand-in for UnityEngine.Input: keys, mouse buttons and typed text, fed by the host (a typed key is down for one frame; a key the terminal repeats stays down while it repeats).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _release = new HashSet<KeyCode>();
        private static readonly Dictionary<KeyCode, float> _lastArrival = new Dictionary<KeyCode, float>();
        private static readonly HashSet<KeyCode> _repeating = new HashSet<KeyCode>();

        // A key typed again within RepeatDelay is the terminal's key repeat of a held key: it stays down until it has
        // not arrived for RepeatGap (unscaled seconds), instead of coming up after one frame.
        public const float RepeatDelay = 0.6f;
        public const float RepeatGap = 0.1f;

        public static string inputString = "";

        // Called by the host: the key goes down now and comes up after the next frame.
        public static void Press(KeyCode key, char typed = '\0')
        {
            _held.Add(key);
            _down.Add(key);
            _release.Add(key);
            float last;
            if (_lastArrival.TryGetValue(key, out last) && Time.unscaledTime - last <= RepeatDelay)
                _repeating.Add(key);
            _lastArrival[key] = Time.unscaledTime;
            if (typed != '\0')
                inputString += typed;
        }

        public static bool GetKey(KeyCode key)
        {
            return _held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return _up.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        public static void ResetInputAxes()
        {
            _held.Clear();
            _down.Clear();
            _repeating.Clear();
        }

        internal static void EndFrame()
        {
            _down.Clear();
            _up.Clear();
            _release.UnionWith(_repeating);
            _release.RemoveWhere(key => _repeating.Contains(key) && Time.unscaledTime - _lastArrival[key] < RepeatGap);
            _repeating.ExceptWith(_release);
            foreach (KeyCode key in _release)
            {
                _held.Remove(key);
                _up.Add(key);
            }
            _release.Clear();
            inputString = "";
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
        BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0 = 256,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        LeftShift = 304,
        Mouse0 = 323,
        Mouse1 = 324
    }

    // No GUI event loop runs here, so there is no current GUI event.
    public class Event
    {
        public static Event current;
        public EventType type;
    }

    public enum EventType
    {
        Repaint = 7
    }
}
