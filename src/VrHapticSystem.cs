/*
 * Plays haptic presets on the hands. Play queues one HapticEvent per preset and hand, and every
 * frame Update samples each event's amplitude and frequency curves, keeps the strongest value per
 * hand, pushes the two results to the Oculus or Vive device, and then zeroes them. A non-looping
 * event ends once it runs past its duration; looping events run until Stop removes them. The
 * static SetVibration overloads are the entry points, and they route raw values or preset requests
 * to the shared Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using DG.Tweening;

/// <summary>
/// Represents one running playback: EvalCurves advances CurrentTime in place, and Multiplier scales
/// both sampled values.
/// </summary>
public class HapticEvent
{
    public float CurrentTime;
    public HapticPreset Preset;
    public Controller Controller;
    public float Multiplier = 1.0f;

    public HapticEvent ()
    {

    }
}

/// <summary>
/// Serialized vibration shape: amplitude and frequency curves played over a duration of 0.001 to 1
/// s, optionally looping or following scaled time.
/// </summary>
[Serializable]
public class HapticPreset
{
    [SerializeField]
    string _presetName;
    [SerializeField]
    AnimationCurve _amplitudeCurve = AnimationCurve.Linear (0f, 0f, 1f, 1f), _frequencyCurve = AnimationCurve.Linear (0f, 0f, 1f, 1f);
    [SerializeField, Range (0.001f, 1.0f)]
    float _duration = 0.2f;
    [SerializeField]
    bool _timeScaled, _looped;

    public string PresetName
    {
        get
        {
            return _presetName;
        }
    }

    public float Length
    {
        get
        {
            return _duration;
        }
    }

    /// <summary>
    /// Samples both curves at t / Length, a position from 0 to 1, before advancing t, so the first
    /// call reads the curve starts. Returns true when a non-looping preset is done. Example: with
    /// duration 0.2 and 0.1 s frames, the calls sample 0 and then 0.5, t reaches 0.2, and the
    /// second call returns true.
    /// </summary>
    public bool EvalCurves (ref float t, out float amp, out float freq)
    {
        amp = _amplitudeCurve.Evaluate (t / Length);
        freq = _frequencyCurve.Evaluate (t / Length);

        // Time-scaled presets slow down with Time.timeScale; the rest run on real time.
        t += _timeScaled ? Time.deltaTime : Time.unscaledDeltaTime;

        if (_looped)
            t = Mathf.Repeat (t, _duration);
        else if (t >= _duration)
            return true;

        return false;
    }
}

public class VrHapticSystem : PlayerSystem<VrHapticSystem>
{
    [SerializeField]
    List<HapticPreset> _presets = new List<HapticPreset> ();

    List<HapticEvent> _currentEvents = new List<HapticEvent> ();
    public ushort viveSingleVibrationTime = (ushort)200;

    /// <summary>
    /// Per-frame peaks for each hand, with index 0 for left and 1 for right; x holds amplitude and
    /// y holds frequency.
    /// </summary>
    Vector2[] maxValues = new Vector2[2];

    int GetPresetFromName (string presetName)
    {
        // Returns -1 and logs a warning when no preset has that name; with duplicate names, the
        // first one wins.
        int index = _presets.FindIndex (p => p.PresetName == presetName);

        if (index < 0)
            Debug.LogWarning ("No haptic preset found: " + presetName);

        return index;
    }

    public void Play (string presetName, Controller controller, float multiplier = 1.0f)
    {
        var index = GetPresetFromName (presetName);

        if (index >= 0 && index < _presets.Count && controller != Controller.None)
        {
            var newEvent = new HapticEvent { Controller = controller, Preset = _presets [index], Multiplier = multiplier };

            // A preset already playing on the same hand blocks the request, and an AnyController
            // request is blocked by that preset on any hand. A single-hand request still plays
            // alongside an AnyController one.
            var canPlay = true;
            for (int i = 0; i < _currentEvents.Count; i++)
            {
                var currentEvent = _currentEvents [i];
                if (currentEvent.Preset.PresetName == presetName && (currentEvent.Controller == controller || controller == Controller.AnyController))
                {
                    canPlay = false;
                    break;
                }
            }
            if (canPlay)
                _currentEvents.Add (newEvent);
        }
    }

    public void Stop (string presetName, Controller controller)
    {
        // Also removes events registered for AnyController, so stopping one hand ends a preset
        // that was started on both.
        _currentEvents.RemoveAll (e => e.Preset.PresetName == presetName && (e.Controller == controller || e.Controller == Controller.AnyController));
    }

    void Update ()
    {
        if (_currentEvents.Count > 0)
        {
            for (int i = 0; i < _currentEvents.Count; i++)
            {
                var currentEvent = _currentEvents [i];
                float frequency, amplitude;
                var finished = currentEvent.Preset.EvalCurves (ref currentEvent.CurrentTime, out amplitude, out frequency);

                switch (currentEvent.Controller)
                {
                case Controller.None:
                    break;
                case Controller.LeftController:
                    // Overlapping events combine by maximum, not by sum: 0.4 and 0.7 on the left
                    // hand give 0.7.
                    maxValues [0].x = Mathf.Max (maxValues [0].x, amplitude * currentEvent.Multiplier);
                    maxValues [0].y = Mathf.Max (maxValues [0].y, frequency * currentEvent.Multiplier);
                    break;
                case Controller.RightController:
                    maxValues [1].x = Mathf.Max (maxValues [1].x, amplitude * currentEvent.Multiplier);
                    maxValues [1].y = Mathf.Max (maxValues [1].y, frequency * currentEvent.Multiplier);
                    break;
                case Controller.AnyController:
                    maxValues [0].x = Mathf.Max (maxValues [0].x, amplitude * currentEvent.Multiplier);
                    maxValues [0].y = Mathf.Max (maxValues [0].y, frequency * currentEvent.Multiplier);
                    maxValues [1].x = Mathf.Max (maxValues [1].x, amplitude * currentEvent.Multiplier);
                    maxValues [1].y = Mathf.Max (maxValues [1].y, frequency * currentEvent.Multiplier);
                    break;
                }

                if (finished)
                    _currentEvents.Remove (currentEvent);
            }
        }
        // Runs every frame, even with no events, so once the last event ends the Rift receives
        // zero vibration.
        SetVibration (Controller.LeftController, maxValues [0].x, maxValues [0].y);
        SetVibration (Controller.RightController, maxValues [1].x, maxValues [1].y);
        if (currentDeviceSetup == VrDevice.OculusRift)
            OVRHaptics.Process ();
        // Reset so the next frame's maxima start from zero instead of carrying this frame's peak.
        maxValues [0].x = 0;
        maxValues [0].y = 0;
        maxValues [1].x = 0;
        maxValues [1].y = 0;
    }

    public static void SetVibration (Controller controller, float amplitude = 1f, float frequency = 1f)
    {
        if (controller == Controller.AnyController)
        {
            Instance.SetHapticEvent (Controller.LeftController, amplitude, frequency);
            Instance.SetHapticEvent (Controller.RightController, amplitude, frequency);
        } else
        {
            Instance.SetHapticEvent (controller, amplitude, frequency);
        }
    }

    /// <summary>
    /// A multiplier above zero plays the preset; zero or a negative value stops it on that hand.
    /// </summary>
    public static void SetVibration (Controller controller, string preset, float multiplier = 1.0f)
    {
        if (multiplier > 0f)
        {
            Instance.Play (preset, controller, multiplier);
        } else
        {
            Instance.Stop (preset, controller);
        }
    }

    void SetHapticEvent (Controller controller, float amplitude = 1f, float frequency = 1f)
    {
        // Clamped here, so a multiplier can push values up to 1 and no higher: 0.8 × 1.5 gives
        // 1.2, which is sent as 1.
        amplitude = Mathf.Clamp01 (amplitude);
        frequency = Mathf.Clamp01 (frequency);

        if (currentDeviceSetup == VrDevice.OculusRift)
        {
            OVRInput.SetControllerVibration (frequency, amplitude, GetControllerMask (controller));
        } else if (currentDeviceSetup == VrDevice.HtcVive)
        {
            ViveTouchController vrController = null;
            if (controller == Controller.LeftController)
            {
                vrController = (ViveTouchController)playerAvatar.LeftController.CurrentController;
            } else if (controller == Controller.RightController)
            {
                vrController = (ViveTouchController)playerAvatar.RightController.CurrentController;
            }

            // Vive pulses use the levels only to require both to be positive. Each pulse lasts
            // viveSingleVibrationTime, and the device index must be below 16.
            if (vrController.Index < 16 && amplitude > 0 && frequency > 0)
                SteamVR_Controller.Input ((int)vrController.Index).TriggerHapticPulse (viveSingleVibrationTime, Valve.VR.EVRButtonId.k_EButton_Axis0);
            
        }
    }

    static OVRInput.Controller GetControllerMask (Controller controller)
    {
        switch (controller)
        {
        case Controller.LeftController:
            return OVRInput.Controller.LTouch;
        case Controller.RightController:
            return OVRInput.Controller.RTouch;
        case Controller.AnyController:
            return OVRInput.Controller.All;
        }
        return OVRInput.Controller.None;
    }
}
