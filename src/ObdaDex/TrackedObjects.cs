using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObdaDex
{
    /// <summary>
    /// The objects a moment records beside the player, each with an id that stays the same across its frames.
    /// </summary>
    public class TrackedObjects
    {
        private List<TrackedObject> _trackedObjects = new List<TrackedObject>();

        public void Add(Transform sensorTransform)
        {
            _trackedObjects.Add(new TrackedObject(sensorTransform));
        }

        public List<TrackedObject> GetTrackedObjects()
        {
            return _trackedObjects;
        }

        public class TrackedObject
        {
            public string SensorGUID;
            public Transform SensorTransform;

            public TrackedObject(Transform sensorTransform)
            {
                SensorGUID = Guid.NewGuid().ToString();
                SensorTransform = sensorTransform;
            }
        }
    }
}
