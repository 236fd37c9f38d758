/*
 * Serializable analytics records for Unity's serializer: logged actions, custom values, per-moment
 * tracking captures, per-scene interaction totals, session info, engine, hardware and VR setup
 * snapshots, plus double-based vector and quaternion wrappers. Constructors stamp a new GUID and a
 * UTC ISO-8601 string where the record has one. Runtime Increment/Update methods add raw totals
 * into the fields, and a closing call (CalculateAverages, EndMoment, SceneEnd, CalculatePerS)
 * later turns those totals into rounded per-second rates in place. Eltalin_Moment also throttles
 * frame capture to its TrackingRate, and records static sensors in its first captured frame only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdaDex.Wrappers;
using UnityEngine;

namespace ObdaDex.Structures
{
    /// <summary>
    /// One logged event, tied to a session, a scene and any moments that were running when it
    /// happened.
    /// </summary>
    [Serializable]
    internal class Eltalin_Action
    {
        [SerializeField] internal string ActionName;
        [SerializeField] internal string SessionID;
        [SerializeField] internal string ActionID;
        [SerializeField] internal string Category;
        [SerializeField] internal string TimeStamp;
        [SerializeField] internal double SessionTimestamp;
        /// <summary>
        /// Stores the caller's array reference, so later changes to that array show up here.
        /// </summary>
        [SerializeField] internal string[] MomentIDs;
        [SerializeField] internal string SceneName;
        /// <summary>
        /// Rounded to 3 decimals by Eltalin_Vector3.
        /// </summary>
        [SerializeField] internal Eltalin_Vector3 PlayerPos;

        internal Eltalin_Action(string _actionName, string _anSessionID, string _actionCategory, string _currentScene, string[] _momentID, Vector3 _aPos, float _sessionTimestamp)
        {
            // A fresh GUID per instance, so two actions with identical arguments still get
            // distinct IDs.
            ActionID = Guid.NewGuid().ToString();
            SessionID = _anSessionID;
            // Session-relative seconds kept to 2 decimals; Math.Round's default midpoint mode
            // rounds halves to even.
            SessionTimestamp = Math.Round(_sessionTimestamp, 2);
            // Wall-clock UTC time to the millisecond; because the DateTime is UTC, the K specifier
            // writes a trailing Z.
            TimeStamp = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fffK");
            ActionName = _actionName;
            Category = _actionCategory;
            MomentIDs = _momentID;
            SceneName = _currentScene;
            PlayerPos = new Eltalin_Vector3(_aPos);
        }
    }

    /// <summary>
    /// Movement intensity per tracked device, sampled in intervals: callers add distance or degrees
    /// as they occur, SampleActivityLevel closes each interval as a rate, and CalculateAverages
    /// averages those rates.
    /// </summary>
    [Serializable]
    internal class Eltalin_Activity
    {
        /// <summary>
        /// Only the headset tracks rotation as well as position; both controllers record position
        /// only.
        /// </summary>
        [SerializeField] internal ActivityLevelPositionalAndAngular Headset;
        [SerializeField] internal ActivityLevelPositional Controller_L;
        [SerializeField] internal ActivityLevelPositional Controller_R;

        /// <summary>
        /// aTime becomes the start of the first interval for all three devices.
        /// </summary>
        internal Eltalin_Activity(float aTime)
        {
            Headset = new ActivityLevelPositionalAndAngular(aTime);
            Controller_L = new ActivityLevelPositional(aTime);
            Controller_R = new ActivityLevelPositional(aTime);
        }

        internal void SampleActivityLevel(float aTime)
        {
            Headset.SaveSample(aTime);
            Controller_L.SaveSample(aTime);
            Controller_R.SaveSample(aTime);
        }

        /// <summary>
        /// Needs at least one SampleActivityLevel call first, because Enumerable.Average throws on
        /// an empty list.
        /// </summary>
        internal void CalculateAverages()
        {
            Headset.CalculateAverage();
            Controller_L.CalculateAverage();
            Controller_R.CalculateAverage();
        }

        [Serializable]
        internal class ActivityLevelPositional
        {
            /// <summary>
            /// One rate per closed interval, in distance units per second, rounded to 3 decimals.
            /// </summary>
            [SerializeField] internal List<double> Positional;
            [SerializeField] internal double PositionalPerS;

            /// <summary>
            /// Running total for the open interval; SaveSample reads it and then zeroes it.
            /// </summary>
            protected internal float _distanceSinceLastInterval;
            /// <summary>
            /// Start time of the open interval; SaveSample moves it to the sample time.
            /// </summary>
            protected internal float _timeOfLastInterval;

            internal ActivityLevelPositional(float aTime)
            {
                Positional = new List<double>();
                _timeOfLastInterval = aTime;
            }

            /// <summary>
            /// Adds the value as given, with no sign handling, unlike the angular counterpart,
            /// which adds the absolute value.
            /// </summary>
            internal void UpdatePositionDistance(float aMovement)
            {
                _distanceSinceLastInterval += aMovement;
            }

            /// <summary>
            /// Rate equals distance divided by elapsed time. Example: 1.5 units moved between times
            /// 10.0 and 10.5 gives 1.5 / 0.5 = 3.0. If aTime equals the previous sample time, the
            /// float division yields infinity or NaN.
            /// </summary>
            internal virtual void SaveSample(float aTime)
            {
                float timePassed = aTime - _timeOfLastInterval;
                double activityRateSinceLastSample = Math.Round(_distanceSinceLastInterval / timePassed, 3);

                Positional.Add(activityRateSinceLastSample);
                _distanceSinceLastInterval = 0;
                _timeOfLastInterval = aTime;
            }

            internal virtual void CalculateAverage()
            {
                // The mean of all interval rates, not total distance over total time, so a short
                // interval counts as much as a long one.
                PositionalPerS = Math.Round(Positional.Average(), 3);
            }
        }

        [Serializable]
        internal class ActivityLevelPositionalAndAngular : ActivityLevelPositional
        {
            /// <summary>
            /// One rotation rate per interval in degrees per second, kept in step with Positional,
            /// because each SaveSample call adds one entry to each list.
            /// </summary>
            [SerializeField] internal List<double> Angular;
            [SerializeField] internal double AngularPerS;

            internal float _degreesSinceLastInterval;

            internal ActivityLevelPositionalAndAngular(float aTime) : base(aTime)
            {
                Angular = new List<double>();
            }

            #region Runtime accessible methods

            internal void UpdateAngularDegrees(float aDegree)
            {
                // The absolute value means turning back and forth adds up instead of cancelling
                // out: +30 then -30 gives 60.
                _degreesSinceLastInterval += Mathf.Abs(aDegree);
            }

            #endregion

            #region Runtime data collection methods

            /// <summary>
            /// Uses the same elapsed time as the positional rate.
            /// </summary>
            internal override void SaveSample(float aTime)
            {
                float timePassed = aTime - _timeOfLastInterval;
                // Must run before base.SaveSample, which moves _timeOfLastInterval to aTime;
                // called afterwards, timePassed would be zero.
                double activityRateSinceLastSample = Math.Round(_degreesSinceLastInterval / timePassed, 3);

                Angular.Add(activityRateSinceLastSample);
                // The base method zeroes only the distance total, so the degree total is reset
                // here.
                _degreesSinceLastInterval = 0;

                base.SaveSample(aTime);
            }

            internal override void CalculateAverage()
            {
                base.CalculateAverage();
                AngularPerS = Math.Round(Angular.Average(), 3);
            }

            #endregion
        }
    }

    /// <summary>
    /// A named numeric value logged under a session and category, with its own GUID and UTC
    /// timestamp.
    /// </summary>
    [Serializable]
    internal class Eltalin_CustomData
    {
        [SerializeField] internal string Name;
        [SerializeField] internal double Value;
        [SerializeField] internal string SessionID;
        [SerializeField] internal string DataID;
        [SerializeField] internal string Category;
        [SerializeField] internal string TimeStamp;

        internal Eltalin_CustomData(string _dataName, string _anSessionID, string _actionCategory, double _aValue)
        {
            DataID = Guid.NewGuid().ToString();
            SessionID = _anSessionID;
            TimeStamp = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fffK");
            Name = _dataName;
            Category = _actionCategory;
            Value = _aValue;
        }
    }

    /// <summary>
    /// Snapshot of the running Unity version and its current graphics quality settings, taken when
    /// the object is built.
    /// </summary>
    [Serializable]
    internal class Eltalin_EngineQualitySettings
    {
        [SerializeField] string Engine;
        [SerializeField] string Version;
        [SerializeField] string QualitySetting;
        [SerializeField] int AntiAliasing;
        [SerializeField] int PixelLightCount;
        [SerializeField] int TextureResolution;
        [SerializeField] string AnisotropicFiltering;

        internal Eltalin_EngineQualitySettings()
        {
            Engine = "Unity";
            Version = Application.unityVersion;
            // Looks up the active quality level's display name by its index in
            // QualitySettings.names.
            QualitySetting = QualitySettings.names[QualitySettings.GetQualityLevel()];

            AntiAliasing = QualitySettings.antiAliasing;
            PixelLightCount = QualitySettings.pixelLightCount;
            // masterTextureLimit is Unity's mip-level cap: 0 means full resolution, 1 half, and so
            // on.
            TextureResolution = QualitySettings.masterTextureLimit;
            AnisotropicFiltering = QualitySettings.anisotropicFiltering.ToString();
        }
    }

    /// <summary>
    /// Snapshot of the device and OS as reported by Unity when the object is built.
    /// </summary>
    [Serializable]
    internal class Eltalin_Hardware
    {
        [SerializeField] string CPU;
        [SerializeField] string GPU;
        [SerializeField] int Memory;
        [SerializeField] string OS;
        [SerializeField] string Platform;
        [SerializeField] string Language;

        internal Eltalin_Hardware()
        {
            Platform = Application.platform.ToString();
            CPU = SystemInfo.processorType;
            OS = SystemInfo.operatingSystem;
            GPU = SystemInfo.graphicsDeviceName;
            // SystemInfo.systemMemorySize reports memory in megabytes.
            Memory = SystemInfo.systemMemorySize;
            Language = Application.systemLanguage.ToString();
        }
    }

    //HELPERS
    [Serializable]
    internal class Eltalin_Vector2
    {
        /// <summary>
        /// Stored as double after rounding to a fixed number of decimals.
        /// </summary>
        [SerializeField] public double x;
        [SerializeField] public double y;

        internal Eltalin_Vector2(Vector2 aVector, int decimals = 3)
        {
            // Same rounding rules as Eltalin_Vector3. The default keeps 3 decimals.
            x = Math.Round(aVector.x, decimals);
            y = Math.Round(aVector.y, decimals);
        }

        /// <summary>
        /// With the default 3 decimals, 1.23456f becomes 1.235.
        /// </summary>
        internal Eltalin_Vector2(float anX, float anY, int decimals = 3)
        {
            x = Math.Round(anX, decimals);
            y = Math.Round(anY,decimals);
        }

        /// <summary>
        /// Turns the rounded doubles back into floats, so the result can differ from the source
        /// vector by up to half of the last kept decimal.
        /// </summary>
        internal Vector2 GetVector2()
        {
            return new Vector2((float) x, (float) y);
        }
    }

    /// <summary>
    /// Serializable copy of a Vector3 rounded to a fixed number of decimals; Unity serializes these
    /// public fields without [SerializeField].
    /// </summary>
    [Serializable]
    internal class Eltalin_Vector3
    {
        public double x;
        public double y;
        public double z;

        /// <summary>
        /// Example with 3 decimals: (0.12349, 1.5, -2.00049) becomes (0.123, 1.5, -2.0).
        /// </summary>
        internal Eltalin_Vector3(Vector3 aVector, int decimals = 3)
        {
            x = Math.Round(aVector.x, decimals);
            y = Math.Round(aVector.y, decimals);
            z = Math.Round(aVector.z, decimals);
        }

        internal Eltalin_Vector3(float anX, float anY, float anZ, int decimals = 3)
        {
            x = Math.Round(anX, decimals);
            y = Math.Round(anY, decimals);
            z = Math.Round(anZ, decimals);
        }

        internal Vector3 GetVector3()
        {
            return new Vector3((float) x, (float) y, (float) z);
        }
    }

    /// <summary>
    /// Rounded copy of a quaternion's four components; after rounding, the stored values need not
    /// form a unit quaternion.
    /// </summary>
    [Serializable]
    internal class Eltalin_Quaternion
    {
        public double x;
        public double y;
        public double z;
        public double w;

        internal Eltalin_Quaternion(Quaternion aQuaternion, int decimals = 3)
        {
            x = Math.Round(aQuaternion.x, decimals);
            y = Math.Round(aQuaternion.y, decimals);
            z = Math.Round(aQuaternion.z, decimals);
            w = Math.Round(aQuaternion.w, decimals);
        }

        internal Eltalin_Quaternion(float anX, float anY, float anZ, float anW, int decimals = 3)
        {
            x = Math.Round(anX, decimals);
            y = Math.Round(anY, decimals);
            z = Math.Round(anZ, decimals);
            w = Math.Round(anW, decimals);
        }

        internal Quaternion GetQuaternion()
        {
            return new Quaternion((float) x, (float) y, (float) z, (float) w);
        }
    }

    /// <summary>
    /// A timed capture window. It holds sampled tracking frames plus movement, gaze, interaction
    /// and tracking-loss totals, which EndMoment turns into per-second rates.
    /// </summary>
    [Serializable]
    internal class Eltalin_Moment
    {
        [SerializeField] internal string MomentName;
        [SerializeField] internal string SessionID;
        [SerializeField] internal string MomentID;
        [SerializeField] internal string SceneName;
        [SerializeField] internal string Category;
        [SerializeField] internal string TimeStamp;
        [SerializeField] internal double SessionTimestamp;

        [SerializeField] internal int TrackingRate;
        /// <summary>
        /// Filled by CollectMomentFrame, at most one frame per 1/TrackingRate seconds.
        /// </summary>
        [SerializeField] internal List<MomentFrame> TrackingData;

        [Serializable]
        internal class MomentFrame
        {
            /// <summary>
            /// Seconds since the moment started, not session time.
            /// </summary>
            public double TimeStamp;

            public DeviceData Head;
            public InputDeviceData Hand_L;
            public InputDeviceData Hand_R;
            public TransformData Player;

            public bool BoundariesVisible;
            public List<SensorTransform> DynamicSensors;
            public List<SensorTransform> StaticSensors;
            public float LeftAudioLevel;
            public float RightAudioLevel;

            /// <summary>
            /// Builds one frame from the raw device poses, inputs, sensor lists and audio levels.
            /// Sensor lists left null produce null sensor fields instead of empty lists.
            /// </summary>
            internal MomentFrame(float aTimestamp, Vector3 headPos, Quaternion headRot, bool headHasTracking, Vector3 leftHandPos, Quaternion leftHandRot, bool leftHandHasTracking, double[] leftInput, Vector3 rightHandPos, Quaternion rightHandRot, bool rightHandHasTracking, double[] rightInput, Vector3 playerRigPos, Quaternion playerRigRot, bool areBoundsVisible, TrackedObjects dynamicSensorsList, TrackedObjects staticSensorsList, float leftAudio, float rightAudio)
            {

                TimeStamp = Math.Round(aTimestamp, 3);
                Head = new DeviceData(headPos, headRot, headHasTracking);
                Hand_L = new InputDeviceData(leftHandPos, leftHandRot, leftHandHasTracking, leftInput);
                Hand_R = new InputDeviceData(rightHandPos, rightHandRot, rightHandHasTracking, rightInput);
                BoundariesVisible = areBoundsVisible;
                Player = new TransformData(playerRigPos, playerRigRot);
                LeftAudioLevel = leftAudio;
                RightAudioLevel = rightAudio;

                if (dynamicSensorsList != null)
                {
                    DynamicSensors = new List<SensorTransform>();
                    foreach (TrackedObjects.TrackedObject sensor in dynamicSensorsList.GetTrackedObjects())
                    {
                        // Skips sensors whose transform is gone (Unity's overloaded null check
                        // also catches destroyed objects) or whose GameObject is inactive in the
                        // hierarchy.
                        if (sensor.SensorTransform != null && sensor.SensorTransform.gameObject.activeInHierarchy)
                        {
                            // Records the sensor's world position under its GUID and its
                            // Transform's name.
                            DynamicSensors.Add(new SensorTransform(sensor.SensorGUID, sensor.SensorTransform.name, sensor.SensorTransform.position));
                        }
                    }
                }

                // Eltalin_Moment passes this list only into its first captured frame, so in later
                // frames StaticSensors stays null.
                if (staticSensorsList != null)
                {
                    StaticSensors = new List<SensorTransform>();
                    foreach (TrackedObjects.TrackedObject sensor in staticSensorsList.GetTrackedObjects())
                    {
                        if (sensor.SensorTransform != null && sensor.SensorTransform.gameObject.activeInHierarchy)
                        {
                            StaticSensors.Add(new SensorTransform(sensor.SensorGUID, sensor.SensorTransform.name, sensor.SensorTransform.position));
                        }
                    }
                }
            }
            
            /// <summary>
            /// Position and orientation pair, both rounded to 3 decimals.
            /// </summary>
            [Serializable]
            internal class TransformData
            {
                public Eltalin_Vector3 Position;
                public Eltalin_Quaternion Orientation;

                internal TransformData(Vector3 anPosition, Quaternion anOrientation)
                {
                    Position = new Eltalin_Vector3(anPosition);
                    Orientation = new Eltalin_Quaternion(anOrientation);
                }
            }

            [Serializable]
            internal class DeviceData : TransformData
            {
                public bool HasTracking;

                internal DeviceData(Vector3 anPosition, Quaternion anOrientation, bool hasTracking) : base(anPosition, anOrientation)
                {
                    HasTracking = hasTracking;
                }
            }

            [Serializable]
            internal class InputDeviceData : DeviceData
            {
                /// <summary>
                /// Stores the caller's array reference as is, not a copy.
                /// </summary>
                public double[] Input;

                internal InputDeviceData(Vector3 anPosition, Quaternion anOrientation, bool hasTracking, double[] anInputArray) : base(anPosition, anOrientation, hasTracking)
                {
                    Input = anInputArray;
                }
            }
        }

        [Serializable]
        internal class SensorTransform
        {
            public string SensorID;
            public string SensorName;
            public Eltalin_Vector3 Position;

            internal SensorTransform(string aGuid, string aSensorName, Vector3 anPosition)
            {
                SensorID = aGuid;
                SensorName = aSensorName;
                Position = new Eltalin_Vector3(anPosition);
            }
        }

        /// <summary>
        /// Seconds without tracking until EndMoment, then a fraction of the moment's duration.
        /// </summary>
        [SerializeField] internal double TrackingLossHeadset;
        [SerializeField] internal double TrackingLossLeftController;
        [SerializeField] internal double TrackingLossRightController;

        /// <summary>
        /// This group holds raw accumulated movement or degrees until EndMoment divides it by
        /// _momentDuration in place.
        /// </summary>
        [SerializeField] internal double HeadMovementActivity;
        [SerializeField] internal double HandMovementActivity_Left;
        [SerializeField] internal double HandMovementActivity_Right;
        [SerializeField] internal double GazeActivity;
        [SerializeField] internal double InteractionsLeft;
        [SerializeField] internal double InteractionsRight;

        /// <summary>
        /// Both sensor lists are passed into each new frame; _staticSensors is cleared after the
        /// first frame is captured.
        /// </summary>
        internal TrackedObjects _dynamicSensors;
        internal TrackedObjects _staticSensors;
        internal float _momentStartTime;
        /// <summary>
        /// Starts at 0, so the first frame is captured on the first call where aTime is more than
        /// one frame interval past zero.
        /// </summary>
        internal float _lastMomentframeTime;
        internal float _momentDuration;
        
        /// <summary>
        /// Raw interaction counts; EndMoment writes their per-second rates to InteractionsLeft and
        /// InteractionsRight.
        /// </summary>
        internal int _interactionLeftTotal;
        internal int _interactionsRightTotal;

        /// <summary>
        /// aTime is the session time at which the moment starts; aMomentDuration is how long it
        /// runs before IsMomentDone returns true.
        /// </summary>
        internal Eltalin_Moment(string aMomentName, string anSessionID, string aContext,float aTime, float aMomentDuration, string aMomentCategory, TrackedObjects dynamicSensors, TrackedObjects staticSensors, int anTrackingRate = 15)
        {
            TimeStamp = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fffK");
            SessionTimestamp = Math.Round(aTime, 2);
            MomentName = aMomentName;
            SessionID = anSessionID;
            SceneName = aContext;
            Category = aMomentCategory;
            MomentID = Guid.NewGuid().ToString();

            _dynamicSensors = dynamicSensors;
            _staticSensors = staticSensors;

            TrackingData = new List<MomentFrame>();

            _momentStartTime = aTime;
            _momentDuration = aMomentDuration;
            TrackingRate = anTrackingRate;

            TrackingLossHeadset = 0;
            TrackingLossLeftController = 0;
            TrackingLossRightController = 0;
        }

        #region Runtime Accessor methods

        /// <summary>
        /// Returns true only when a frame was stored.
        /// </summary>
        internal bool CollectMomentFrame(DeviceTrackingInfo _head, DeviceTrackingInfo _leftHand, DeviceTrackingInfo _rightHand, Vector3 _playerRigPos, Quaternion _playerRigRot, float aTime, bool _areBoundsVisible, float _leftAudio, float _rightAudio)
        {
            float timeSinceLastMomentframe = aTime - _lastMomentframeTime;
            // Throttles capture to TrackingRate. With 15, the interval is 0.0667 s: after a frame
            // at 10.00, a call at 10.05 returns false and a call at 10.07 captures. A TrackingRate
            // of 0 makes the interval infinite, so no frame is ever captured.
            if (timeSinceLastMomentframe > 1.0f/TrackingRate)
            {
                float frameTime = aTime - _momentStartTime;
                // A device counts as tracked only when it is both connected and reporting
                // tracking.
                TrackingData.Add(new MomentFrame(frameTime, _head.Position, _head.Rotation, (_head.IsConnected && _head.HasTracking), _leftHand.Position, _leftHand.Rotation, (_leftHand.IsConnected && _leftHand.HasTracking), _leftHand.Input, _rightHand.Position, _rightHand.Rotation, (_rightHand.IsConnected && _rightHand.HasTracking), _rightHand.Input, _playerRigPos, _playerRigRot, _areBoundsVisible, _dynamicSensors, _staticSensors, _leftAudio, _rightAudio));

                _lastMomentframeTime = aTime;
                _staticSensors = null; //Reset static, only captured once per moment
                return true;
            }
            return false;
        }

        /// <summary>
        /// Device types other than HMD, LeftHand and RightHand are ignored.
        /// </summary>
        internal void IncrementMovement(float aMovement, TypeOfDevice aDeviceType)
        {
            switch (aDeviceType)
            {
                case TypeOfDevice.HMD:
                    HeadMovementActivity+=aMovement;
                    break;
                case TypeOfDevice.LeftHand:
                    HandMovementActivity_Left += aMovement;
                    break;
                case TypeOfDevice.RightHand:
                    HandMovementActivity_Right += aMovement;
                    break;
            }
        }

        internal void IncrementHeadRotation(float aDegree)
        {
            // Absolute degrees, so head turns in both directions add to the total.
            GazeActivity += Mathf.Abs(aDegree);
        }

        /// <summary>
        /// Only hand devices are counted; an HMD interaction is dropped.
        /// </summary>
        internal void IncrementInteraction(TypeOfDevice aDeviceType)
        {
            switch (aDeviceType)
            {
                case TypeOfDevice.LeftHand:
                    _interactionLeftTotal ++;
                    break;
                case TypeOfDevice.RightHand:
                    _interactionsRightTotal++;
                    break;
            }
        }

        /// <summary>
        /// aTime here is a duration to add, not a timestamp.
        /// </summary>
        internal void IncrementLostTracking(float aTime, TypeOfDevice aDeviceType)
        {
            switch (aDeviceType)
            {
                case TypeOfDevice.HMD:
                    TrackingLossHeadset += aTime;
                    break;
                case TypeOfDevice.LeftHand:
                    TrackingLossLeftController += aTime;
                    break;
                case TypeOfDevice.RightHand:
                    TrackingLossRightController += aTime;
                    break;
            }
        }

        //Returns true if the defined Duration of the momentframe has been reached
        internal bool IsMomentDone(float aTime)
        {
            // Strictly greater than: with a start of 5 and a duration of 10, aTime 15 is not done
            // but 15.01 is.
            float currentDuration = aTime - _momentStartTime;
            if (currentDuration > _momentDuration)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region Internal Helper methods

        /// <summary>
        /// Call once, when the moment closes. It overwrites the totals with per-second values, so a
        /// second call would divide the already-converted values again. Example: 12 left
        /// interactions over a 6 s moment gives InteractionsLeft = 2.0. A zero _momentDuration
        /// yields infinity or NaN.
        /// </summary>
        internal void EndMoment()
        {
            HandMovementActivity_Left = Math.Round(HandMovementActivity_Left/_momentDuration, 4);
            HandMovementActivity_Right = Math.Round(HandMovementActivity_Right /_momentDuration,4);
            HeadMovementActivity = Math.Round(HeadMovementActivity/_momentDuration, 4);
            GazeActivity = Math.Round(GazeActivity/_momentDuration, 3);

            TrackingLossHeadset = Math.Round(TrackingLossHeadset/_momentDuration, 4);
            TrackingLossLeftController = Math.Round(TrackingLossLeftController/_momentDuration, 4);
            TrackingLossRightController = Math.Round(TrackingLossRightController/_momentDuration, 4);

            // An int divided by a float gives float division, so fractional rates are kept.
            InteractionsLeft = Math.Round((_interactionLeftTotal/_momentDuration), 4);
            InteractionsRight = Math.Round((_interactionsRightTotal/_momentDuration), 4);
        }
        #endregion
    }

    /// <summary>
    /// Per-scene summary: time in the scene, time with visible bounds, head and hand movement,
    /// button counts, and performance-bucket durations.
    /// </summary>
    [Serializable]
    internal class Eltalin_Context
    {
        [SerializeField] internal string SceneID;
        [SerializeField] internal string SceneName;
        /// <summary>
        /// Adds up across restarts, because SceneEnd adds each segment's length.
        /// </summary>
        [SerializeField] internal float SceneDuration;
        [SerializeField] internal string SessionID;
        [SerializeField] internal string TimeStamp;

        [SerializeField] internal double BoundsVisibleDuration;
        [SerializeField] internal HeadInteraction Head;
        [SerializeField] internal HandInteraction LeftHand;
        [SerializeField] internal HandInteraction RightHand;
        [SerializeField] internal Performance ScenePerformance;

        /// <summary>
        /// Start of the current timed segment, set at construction and again by RestartScene.
        /// </summary>
        internal float _startTimeOfScene;

        internal Eltalin_Context(string aContext, string aSessionID, float aStartTime)
        {
            TimeStamp = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fffK");
            SceneID = Guid.NewGuid().ToString();
            SceneName = aContext;
            SessionID = aSessionID;
            SceneDuration = 0f;
            BoundsVisibleDuration = 0;

            Head = new HeadInteraction();
            LeftHand = new HandInteraction();
            RightHand = new HandInteraction();
            ScenePerformance = new Performance();
            _startTimeOfScene = aStartTime;
        }

        #region Runtime Accessor methods

        internal void IncrementBoundsVisible(float aDuration)
        {
            BoundsVisibleDuration += aDuration;
        }

        /// <summary>
        /// Begins a new segment without clearing the totals gathered so far.
        /// </summary>
        internal void RestartScene(float aRestartTime)
        {
            _startTimeOfScene = aRestartTime;
        }

        #endregion

        #region Internal Helper methods

        /// <summary>
        /// Adds the segment from the last (re)start to aEndTime, then recomputes rates over the
        /// total. Example: start at 0 and end at 30 gives 30 s; restart at 100 and end at 120 gives
        /// 50 s. Performance durations are not rounded here.
        /// </summary>
        internal void SceneEnd(float aEndTime)
        {
            SceneDuration += aEndTime - _startTimeOfScene;
            Head.CalculatePerS(SceneDuration);
            LeftHand.CalculatePerS(SceneDuration);
            RightHand.CalculatePerS(SceneDuration);
            BoundsVisibleDuration = Math.Round(BoundsVisibleDuration, 3);
        }

        /// <summary>
        /// Shared movement and tracking-loss totals for head and hands.
        /// </summary>
        [Serializable]
        internal class Interaction
        {
            public double Movement;
            public double MovementPerS;
            public double LostTrackingDuration;

            internal Interaction()
            {
                Movement = 0;
                LostTrackingDuration = 0;
            }

            internal void IncrementMovement(float aMovement)
            {
                Movement += aMovement;
            }

            internal void IncrementLostTracking(float aDuration)
            {
                LostTrackingDuration += aDuration;
            }

            /// <summary>
            /// Computes the rate from the unrounded total before rounding Movement itself, so
            /// rounding does not affect the rate.
            /// </summary>
            internal virtual void CalculatePerS(float sceneDuration)
            {
                MovementPerS = Math.Round(Movement / sceneDuration, 4);
                Movement = Math.Round(Movement, 3);
                LostTrackingDuration = Math.Round(LostTrackingDuration, 3);
            }
        }

        [Serializable]
        internal class HandInteraction : Interaction
        {
            public int Button0;
            public int Button1;
            public int Button2;
            public int Button3;
            public int Button4;
            public int Button5;
            public int Button6;

            public double Button0_PerS;
            public double Button1_PerS;
            public double Button2_PerS;
            public double Button3_PerS;
            public double Button4_PerS;
            public double Button5_PerS;
            public double Button6_PerS;

            internal HandInteraction() : base()
            {
                Button0 = 0;
                Button1 = 0;
                Button2 = 0;
                Button3 = 0;
                Button4 = 0;
                Button5 = 0;
                Button6 = 0;
            }

            /// <summary>
            /// Indices 0 to 6 each map to a counter; any other index is ignored.
            /// </summary>
            internal void IncrementButtonClick(int arrayIndex)
            {
                switch (arrayIndex)
                {
                    case 0:
                        Button0++;
                        break;
                    case 1:
                        Button1++;
                        break;
                    case 2:
                        Button2++;
                        break;
                    case 3:
                        Button3++;
                        break;
                    case 4:
                        Button4++;
                        break;
                    case 5:
                        Button5++;
                        break;
                    case 6:
                        Button6++;
                        break;
                }
            }

            /// <summary>
            /// Button counts are ints and sceneDuration is a float, so each division is float
            /// division. Example: 9 presses over 30 s gives 0.3.
            /// </summary>
            internal override void CalculatePerS(float sceneDuration)
            {
                base.CalculatePerS(sceneDuration);
                Button0_PerS = Math.Round((Button0 / sceneDuration), 3);
                Button1_PerS = Math.Round((Button1 / sceneDuration), 3);
                Button2_PerS = Math.Round((Button2 / sceneDuration), 3);
                Button3_PerS = Math.Round((Button3 / sceneDuration), 3);
                Button4_PerS = Math.Round((Button4 / sceneDuration), 3);
                Button5_PerS = Math.Round((Button5 / sceneDuration), 3);
                Button6_PerS = Math.Round((Button6 / sceneDuration), 3);
            }
        }

        [Serializable]
        internal class HeadInteraction : Interaction
        {
            public double HeadRotationDistance;
            public double HeadRotationPerS;

            internal HeadInteraction() : base()
            {
                HeadRotationDistance = 0;
            }

            /// <summary>
            /// Adds absolute degrees, so rotation direction does not matter.
            /// </summary>
            internal void IncrementHeadRotation(float aDegree)
            {
                HeadRotationDistance += Mathf.Abs(aDegree);
            }

            internal override void CalculatePerS(float sceneDuration)
            {
                base.CalculatePerS(sceneDuration);
                HeadRotationPerS = Math.Round(HeadRotationDistance /sceneDuration, 3);
                HeadRotationDistance = Math.Round(HeadRotationDistance, 3);
            }
        }

        /// <summary>
        /// Seconds the scene spent in each performance bucket, added by callers; nothing here
        /// rounds or normalizes them.
        /// </summary>
        [Serializable]
        internal class Performance
        {
            public float Good;
            public float SubStandard;
            public float Poor;

            internal Performance()
            {
                Good = 0;
                SubStandard = 0;
                Poor = 0;
            }

            internal void IncrementGoodDuration(float aDuration)
            {
                Good += aDuration;
            }

            internal void IncrementSubstandardDuration(float aDuration)
            {
                SubStandard += aDuration;
            }

            internal void IncrementBadDuration(float aDuration)
            {
                Poor += aDuration;
            }
        }

        #endregion
    }

    /// <summary>
    /// Session header filled from constructor arguments; EndTimeStamp and SessionDuration keep
    /// their defaults (null and 0) until set elsewhere.
    /// </summary>
    [Serializable]
    internal class Eltalin_Session
    {
        [SerializeField] internal string UserID;
        [SerializeField] internal string StartTimeStamp;
        [SerializeField] internal string EndTimeStamp;
        [SerializeField] internal double SessionDuration;
        [SerializeField] internal string BuildID;
        [SerializeField] internal int Retention;
        [SerializeField] internal bool Completed;

        public Eltalin_Session(string aBuildID, string aTimeStamp, bool isCompleted,string aUserID, int aRetention)
        {
            BuildID = aBuildID;
            StartTimeStamp = aTimeStamp;
            Completed = isCompleted;
            UserID = aUserID;
            Retention = aRetention;
        }
    }

    /// <summary>
    /// Headset, tracking and play-area details; the setters round values and derive play-area
    /// measures.
    /// </summary>
    [Serializable]
    internal class Eltalin_VRSetup
    {
        public string VR_Platform;
        public string HMD_Model_ID = string.Empty;
        [SerializeField] internal double PlayAreaMin;
        [SerializeField] internal double PlayAreaSquared;
        [SerializeField] internal Eltalin_Vector2 PlayAreaSize = new Eltalin_Vector2(0, 0);//x,z
        [SerializeField] internal Eltalin_Vector2[] PlayAreaBounds;
        public string TrackingSystem = string.Empty;
        public double IPD;
        public double HeadHeight;
        public bool AsyncSetting;
        public double RenderTargetMultiplier;

        internal Eltalin_VRSetup(string _vrPlatform, string _anHMD_Model, string _trackingSystem, float _ipd, bool _async)
        {
            VR_Platform = _vrPlatform;
            HMD_Model_ID = _anHMD_Model;
            TrackingSystem = _trackingSystem;
            IPD = Math.Round(_ipd, 4);
            AsyncSetting = _async;
        }

        internal void SetHeadHeight(float aHeight)
        {
            HeadHeight = Math.Round(aHeight, 4);
        }

        /// <summary>
        /// Keeps the passed object by reference and derives the shorter side and the area. Example:
        /// x 3.0, y 2.0 gives PlayAreaMin 2.0 and PlayAreaSquared 6.0. When x and y are equal, y is
        /// used.
        /// </summary>
        internal void SetPlayAreaSize(Eltalin_Vector2 playArea)
        {
            PlayAreaSize = playArea;

            if (playArea.y > playArea.x)
            {
                PlayAreaMin = Math.Round(playArea.x, 3);
            }
            else
            {
                PlayAreaMin = Math.Round(playArea.y, 3);
            }

            PlayAreaSquared = Math.Round(playArea.x * playArea.y, 3);
        }

        internal Eltalin_Vector2 GetPlayAreaSize()
        {
            return PlayAreaSize;
        }

        /// <summary>
        /// Stores the caller's array reference, not a copy.
        /// </summary>
        internal void SetPlayAreaBounds(Eltalin_Vector2[] playAreaBounds)
        {
            PlayAreaBounds = playAreaBounds;
        }

        internal void SetRenderTargetMultiplier(float multiplier)
        {
            RenderTargetMultiplier = Math.Round(multiplier, 3) ;
        }

        /// <summary>
        /// Position and orientation of a tracking device, rounded to 3 decimals like the frame
        /// transforms.
        /// </summary>
        [Serializable]
        internal class TrackingEquipment
        {
            public Eltalin_Vector3 Position;
            public Eltalin_Quaternion Orientation;

            internal TrackingEquipment(Vector3 anPosition, Quaternion anOrientation)
            {
                Position = new Eltalin_Vector3(anPosition);
                Orientation = new Eltalin_Quaternion(anOrientation);
            }
        }
    }
}
