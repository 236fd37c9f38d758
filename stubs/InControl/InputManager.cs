// Stand-in for the InControl input library: one device, the keyboard and mouse ("Keyboard/Mouse"), read from
// UnityEngine.Input, so the keys the host types drive it. A control is pressed while one of its keys is held.
// Fixed mapping:
//   left stick      W/A/S/D and the arrow keys
//   right stick     I (up), K (down), J (left), L (right)
//   DPad left/right left/right arrow
//   Action1         Enter, keypad Enter, left mouse button
//   Action2         Q, right mouse button
//   Action3         E
//   Action4         R
//   Button1         Space
//   right bumper    left mouse button
//   left trigger, right trigger, Select: not mapped (never pressed)
//   Start           Esc
// A keyboard has no motors: Vibrate does nothing.
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
    public class InputManager
    {
        private static readonly InputDevice keyboard = new InputDevice("Keyboard/Mouse");

        private static readonly ReadOnlyCollection<InputDevice> devices = new ReadOnlyCollection<InputDevice>(new[] { keyboard });

        public static InputDevice ActiveDevice
        {
            get { return keyboard; }
        }

        public static ReadOnlyCollection<InputDevice> Devices
        {
            get { return devices; }
        }
    }

    public enum InputControlType
    {
        Start,
        Select
    }

    /// <summary>
    /// A button or a one-way or two-way axis: positive keys push it to 1, negative keys to -1.
    /// </summary>
    public class InputControl
    {
        private readonly KeyCode[] positive;
        private readonly KeyCode[] negative;

        public InputControl(KeyCode[] positive, KeyCode[] negative = null)
        {
            this.positive = positive;
            this.negative = negative ?? new KeyCode[0];
        }

        public float Value
        {
            get { return (AnyHeld(positive) ? 1f : 0f) - (AnyHeld(negative) ? 1f : 0f); }
        }

        public bool IsPressed
        {
            get { return Value != 0f; }
        }

        public bool WasPressed
        {
            get { return IsPressed && (AnyDown(positive) || AnyDown(negative)); }
        }

        public bool WasReleased
        {
            get { return !IsPressed && (AnyUp(positive) || AnyUp(negative)); }
        }

        public static implicit operator bool(InputControl control)
        {
            return control.IsPressed;
        }

        public static implicit operator float(InputControl control)
        {
            return control.Value;
        }

        private static bool AnyHeld(KeyCode[] keys)
        {
            foreach (KeyCode key in keys)
            {
                if (Input.GetKey(key))
                    return true;
            }
            return false;
        }

        private static bool AnyDown(KeyCode[] keys)
        {
            foreach (KeyCode key in keys)
            {
                if (Input.GetKeyDown(key))
                    return true;
            }
            return false;
        }

        private static bool AnyUp(KeyCode[] keys)
        {
            foreach (KeyCode key in keys)
            {
                if (Input.GetKeyUp(key))
                    return true;
            }
            return false;
        }
    }

    public class TwoAxisInputControl
    {
        private readonly InputControl x;
        private readonly InputControl y;

        public TwoAxisInputControl(InputControl x, InputControl y)
        {
            this.x = x;
            this.y = y;
        }

        public float X
        {
            get { return x.Value; }
        }

        public float Y
        {
            get { return y.Value; }
        }
    }

    public class InputDevice
    {
        private static readonly KeyCode[] None = new KeyCode[0];

        public string Name { get; private set; }

        public InputControl LeftStickX { get; private set; }
        public InputControl LeftStickY { get; private set; }
        public TwoAxisInputControl RightStick { get; private set; }
        public InputControl DPadLeft { get; private set; }
        public InputControl DPadRight { get; private set; }
        public InputControl Action1 { get; private set; }
        public InputControl Action2 { get; private set; }
        public InputControl Action3 { get; private set; }
        public InputControl Action4 { get; private set; }
        public InputControl Button1 { get; private set; }
        public InputControl RightBumper { get; private set; }
        public InputControl LeftTrigger { get; private set; }
        public InputControl RightTrigger { get; private set; }

        private readonly InputControl start;
        private readonly InputControl select;

        public InputDevice(string name)
        {
            Name = name;
            LeftStickX = new InputControl(new[] { KeyCode.D, KeyCode.RightArrow }, new[] { KeyCode.A, KeyCode.LeftArrow });
            LeftStickY = new InputControl(new[] { KeyCode.W, KeyCode.UpArrow }, new[] { KeyCode.S, KeyCode.DownArrow });
            RightStick = new TwoAxisInputControl(
                new InputControl(new[] { KeyCode.L }, new[] { KeyCode.J }),
                new InputControl(new[] { KeyCode.I }, new[] { KeyCode.K }));
            DPadLeft = new InputControl(new[] { KeyCode.LeftArrow });
            DPadRight = new InputControl(new[] { KeyCode.RightArrow });
            Action1 = new InputControl(new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Mouse0 });
            Action2 = new InputControl(new[] { KeyCode.Q, KeyCode.Mouse1 });
            Action3 = new InputControl(new[] { KeyCode.E });
            Action4 = new InputControl(new[] { KeyCode.R });
            Button1 = new InputControl(new[] { KeyCode.Space });
            RightBumper = new InputControl(new[] { KeyCode.Mouse0 });
            LeftTrigger = new InputControl(None);
            RightTrigger = new InputControl(None);
            start = new InputControl(new[] { KeyCode.Escape });
            select = new InputControl(None);
        }

        public InputControl GetControl(InputControlType controlType)
        {
            return controlType == InputControlType.Start ? start : select;
        }

        public void Vibrate(float leftMotor, float rightMotor)
        {
        }
    }
}
