/*
 * Records a named moment once per object lifetime. Every 0.2 seconds of unscaled time it polls the
 * distance from this object to the headset or the motion controllers. When the device comes within
 * the trigger radius, it records a moment of the set length. Dynamic objects go into the tracked
 * list, while static and custom objects go into the optional list, and an action marker with the
 * same name can follow. StartRecording is public, so calling it directly skips both the distance
 * check and the one-shot flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ObdaDex.Examples
{
    public class Eltalin_MomentRecorder : MonoBehaviour
    {
        public string _MomentName;
        public enum RecordingTrigger { CameraEnter, MotionControllerEnter }
        public RecordingTrigger _Trigger;

        /// <summary>
        /// Set only after a distance-triggered recording, and nothing resets it, so Update stops
        /// polling for good once the trigger fires.
        /// </summary>
        private bool _hasBeenTriggered;       
        private float _timeOfNextDistanceCheck;
        private Color32 _colorContextRing = new Color32(20, 155, 153, 255);
        private Color32 _colorTriggerRing = new Color32(21, 76, 40, 255);
        private Color32 _colorLines = new Color32(18, 201, 198, 255);
        private float _distanceCheckInterval = 0.2f;

        [Range(0.01f, 10)]
        public float _ContextRadius = 3;
        [Range(0.01f, 10)]
        public float _TriggerRadius = 1;
        [Range(1,60)]
        public float _MomentLength = 15f;
        public List<Transform> _DynamicObjects;
        public List<Transform> _StaticObjects;
        public List<Transform> _CustomObjects;
        public bool _RecordAction = true; 

        private void Update()
        {
            // Unscaled time keeps the polling running even when the time scale is zero.
            if (!_hasBeenTriggered && Time.unscaledTime > _timeOfNextDistanceCheck)
            {
                Eltalin.TriggerType type;
                if (_Trigger == RecordingTrigger.CameraEnter)
                {
                    type = Eltalin.TriggerType.Headset;
                }
                else
                {
                    type = Eltalin.TriggerType.MotionControllers;
                }

                float distance = Eltalin.DistanceBetweenPointAndDevice(transform.position,  type);
                // The comparison is strict: with _TriggerRadius 1, a distance of 0.8 starts
                // recording but a distance of exactly 1 does not.
                if (distance < _TriggerRadius)
                {
                    StartRecording();
                    _hasBeenTriggered = true;
                }

                // don't check the distance every frame (too much overhead)
                _timeOfNextDistanceCheck = _distanceCheckInterval + Time.unscaledTime;
            }
        }

        /// <summary>
        /// Starts the recording and adds optional and dynamic objects to the moment
        /// </summary>
        public void StartRecording()
        {
            // add optional objects to tracked list
            TrackedObjects optionalObjects = new TrackedObjects();
            for(int i = 0; i < _StaticObjects.Count; ++i)
            {
                optionalObjects.Add(_StaticObjects[i]);
            }
            for (int i = 0; i < _CustomObjects.Count; ++i)
            {
                optionalObjects.Add(_CustomObjects[i]);
            }

            // add tracked list
            TrackedObjects trackedObjects = new TrackedObjects();
            for(int i = 0; i < _DynamicObjects.Count; ++i)
            {
                trackedObjects.Add(_DynamicObjects[i]);
            }

            // record the moment
            Eltalin.RecordMoment(_MomentName, _MomentLength, trackedObjects, optionalObjects);

            // optional action marker at the moment start
            if(_RecordAction)
            {
                // Logged right after RecordMoment under the same name, so it marks the start of
                // the moment.
                Eltalin.Action(_MomentName);
            }
        }
    }
}
