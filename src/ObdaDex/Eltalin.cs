/*
 * Collects VR session telemetry through one static instance. StartSession builds and initializes
 * it from a settings asset loaded from Resources. Each Analyze call samples head and hand
 * tracking, GPU frame time, boundary visibility and eye height into the current scene context, the
 * activity levels and every active moment. Contexts, actions, custom data, moments and the session
 * record go through Eltalin_Mono to the endpoints "sessions", "scenes", "actions", "customdata"
 * and "moments". SubmitSession closes the current context, finalizes durations and activity
 * averages, sends the session again, unhooks its handlers and clears the instance. Every public
 * static entry point does nothing while no instance exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdaDex.Misc;
using ObdaDex.Structures;
using ObdaDex.Wrappers;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ObdaDex
{
    /// <summary>
    /// When Unity's serializer is used, only the fields marked SerializeField become the session
    /// payload; the underscore-prefixed runtime state carries no such attribute and is left out.
    /// </summary>
    [Serializable]
    public class Eltalin
    {
        /// <summary>
        /// Holds the one live session. It is null before StartSession, after an Initialize that
        /// finds the SDK disabled, and after SubmitSession.
        /// </summary>
        internal static Eltalin _Instance;
        /// <summary>
        /// Overwritten from the settings asset on every Initialize, so a value set before
        /// StartSession does not survive it.
        /// </summary>
        public static bool LogToConsole;
        /// <summary>
        /// Read only inside Initialize, so setting it after a session has started does not stop
        /// that session.
        /// </summary>
        public static bool Disabled;

        [SerializeField]
        internal string TimeStamp;
        [SerializeField]
        internal string SessionID;
        [SerializeField]
        internal string SDKVersion;
        [SerializeField]
        internal Eltalin_Session Session;
        [SerializeField]
        internal Eltalin_Activity ActivityLevels;
        [SerializeField]
        internal Eltalin_Hardware Hardware;
        [SerializeField]
        internal Eltalin_VRSetup VRSetup;
        [SerializeField]
        internal Eltalin_EngineQualitySettings EngineQualitySettings;

        /// <summary>
        /// Holds contexts that have been left. A context is taken out of this list while it is
        /// current again, so each scene name appears at most once across this list and the current
        /// context.
        /// </summary>
        internal List<Eltalin_Context> _Scenes;
        internal string _Token;
        internal bool _SessionInProgress;
        internal float _SessionStartTime;
        internal Eltalin_Context _CurrentContext;
        internal List<Eltalin_Moment> _ActiveMoments;
        /// <summary>
        /// Counts record requests per moment name, including Live requests that lost the random
        /// roll. The number of keys also enforces the cap of 50 distinct names.
        /// </summary>
        internal Dictionary<string, int> _MomentsRecorded;
        /// <summary>
        /// Holds action names already sent this session, so a repeated name is rejected.
        /// </summary>
        internal List<string> _ActionsRecorded;
        /// <summary>
        /// False until the first Analyze call, so movement is never measured against previous
        /// tracking samples that were never filled.
        /// </summary>
        internal bool _HasInitialized;
        /// <summary>
        /// At the end of every Analyze call the current samples are copied into the previous ones.
        /// Movement and rotation are therefore measured between consecutive calls.
        /// </summary>
        internal DeviceTrackingInfo _CurrentHeadTrackingInfo;
        internal DeviceTrackingInfo _CurrentLeftHandTrackingInfo;
        internal DeviceTrackingInfo _CurrentRightHandTrackingInfo;
        internal DeviceTrackingInfo _PreviousHeadTrackingInfo;
        internal DeviceTrackingInfo _PreviousLeftHandTrackingInfo;
        internal DeviceTrackingInfo _PreviousRightHandTrackingInfo;
        internal Transform _UserRoot;
        internal Transform _EyeCamera;
        /// <summary>
        /// Holds the time at which the next activity level sample is due.
        /// </summary>
        internal float _TimeOfActivityLevelSample;
        /// <summary>
        /// Holds the time at which the current context is next resent. SetContext_Internal resets
        /// it.
        /// </summary>
        internal float _TimeOfNextSceneOutputTick;
        internal int _ActionCount;
        internal int _CustomDataCount;
        /// <summary>
        /// Collects head height samples until 120 exist; the median then becomes the head height.
        /// </summary>
        internal List<float> _EyeHeights;
        internal float _TimeOfLastEyeHeight;
        internal bool _HasSetEyeHeight;
        internal ProjectType _TypeOfProject;
        internal Eltalin_VRPlatformWrapper _VRPlatformWrapper;
        internal Eltalin_EngineWrapper _EngineWrapper;
        internal VRPlatform _CurrentVRPlatform;

        /// <summary>
        /// Samples are taken at most once per time unit (see _CONST_timeBetweenHeadHeights), so 120
        /// samples take at least 120 units of tracked time.
        /// </summary>
        internal const int _CONST_headHeightsNeeded = 120;
        internal const float _CONST_timeBetweenHeadHeights = 1f;
        /// <summary>
        /// Samples below 80% of the tallest sample are dropped before the median is taken. For
        /// example, a maximum of 1.70 gives a cutoff of 1.36.
        /// </summary>
        internal const float _CONST_headHeightMaxCutoffPerc = 0.8f;
        internal const float _CONST_activityLevelInterval = 10f;
        /// <summary>
        /// Interval between periodic resends of the current context, in the units returned by
        /// TimeSinceStart.
        /// </summary>
        internal const float _CONST_ticksBetweenSceneOutput = 300f;
        internal const int _CONST_maximumActionsPerSession = 500;
        internal const int _CONST_maximumCustomDataPerSession = 500;
        internal const int _CONST_maximumMomentsSession = 50;
        internal const float _CONST_defaultMomentLength = 15f;
        internal const float _CONST_maximumMomentLength = 60f;
        /// <summary>
        /// In Live projects a moment is captured only when Random.value is at most 0.015, so about
        /// 1.5% of requests are captured.
        /// </summary>
        internal const float _CONST_momentCaptureChance = 0.015f;
        internal const string _CONST_eltalinVersion = "0.6.0";

        /// <summary>
        /// Only moment payloads are sent with this flag; every other endpoint is sent uncompressed.
        /// </summary>
        public static bool UseCompression = true;
        /// <summary>
        /// Checked both when a moment starts and when it finishes. Turning it off while a moment
        /// runs drops that moment without sending it.
        /// </summary>
        public static bool MomentCollectionOn = true;

        /// <summary>
        /// Private, so an instance can only be created through StartSession.
        /// </summary>
        private Eltalin()
        {
        }

        /// <summary>
        /// Has no effect while a session exists, so a second call does not restart it. If
        /// Initialize finds the SDK disabled, _Instance is null again when this returns.
        /// </summary>
        public static void StartSession()
        {
            if (_Instance == null)
            {
                _Instance = new Eltalin();
                _Instance.Initialize();
            }
        }

        /// <summary>
        /// The first call only primes the previous tracking samples. Metrics accumulate from the
        /// second call onward.
        /// </summary>
        public static void Analyze()
        {
            if (_Instance != null)
            {
                _Instance.Analyze_Internal();
            }
        }

        /// <summary>
        /// Ends the current context and switches to the named one. Reusing an earlier name resumes
        /// that context's accumulated statistics.
        /// </summary>
        public static void SetStateContext(string Name)
        {
            if (_Instance != null)
            {
                _Instance.SetContext_Internal(Name);
            }
        }

        /// <summary>
        /// Uses the default length of 15 and Category.None.
        /// </summary>
        public static void RecordMoment(string Name, TrackedObjects DynamicSensors = null, TrackedObjects StaticSensors = null)
        {
            if (_Instance != null && MomentCollectionOn)
            {
                _Instance.RecordMoment_Internal(Name, _CONST_defaultMomentLength, Category.None, DynamicSensors, StaticSensors);
            }
        }

        /// <summary>
        /// The duration is clamped to the range 0 to 60 in RecordMoment_Internal.
        /// </summary>
        public static void RecordMoment(string Name, float Duration, TrackedObjects DynamicSensors = null, TrackedObjects StaticSensors = null)
        {
            if (_Instance != null && MomentCollectionOn)
            {
                _Instance.RecordMoment_Internal(Name, Duration, Category.None, DynamicSensors, StaticSensors);
            }
        }

        /// <summary>
        /// With no position given, the eye camera position is used, or the origin when no camera is
        /// known.
        /// </summary>
        public static void Action(string Name)
        {
            if (_Instance != null)
            {
                _Instance.Action_Internal(Name, Category.None, default(Vector3), false);
            }
        }

        public static void Action(string Name, Vector3 Position)
        {
            if (_Instance != null)
            {
                _Instance.Action_Internal(Name, Category.None, Position, true);
            }
        }

        /// <summary>
        /// Unlike Action, repeated names are accepted and each call is sent, up to 500 per session.
        /// </summary>
        public static void CustomData(string Name, double Value)
        {
            if (_Instance != null)
            {
                _Instance.CustomData_Internal(Name, Value, Category.None);
            }
        }

        /// <summary>
        /// After this call the static API ignores calls until StartSession runs again.
        /// </summary>
        public static void SubmitSession()
        {
            if (_Instance != null)
            {
                _Instance.SubmitSession_Internal();
            }
        }

        /// <summary>
        /// If either argument is null, both transforms are looked up through the platform wrapper
        /// instead.
        /// </summary>
        public static void SetUserTransforms(Transform UserRoot, Transform EyeCamera)
        {
            if (_Instance != null)
            {
                _Instance.SetTransforms_Internal(UserRoot, EyeCamera);
            }
        }

        public static bool IsActive()
        {
            return _Instance != null && _Instance._SessionInProgress;
        }

        /// <summary>
        /// Returns positive infinity when there is no session or the chosen device is not tracked.
        /// For MotionControllers the nearer hand's distance is returned.
        /// </summary>
        public static float DistanceBetweenPointAndDevice(Vector3 Point, TriggerType Trigger)
        {
            if (_Instance != null)
            {
                return _Instance.DistanceBetweenPointAndDevice_Internal(Point, Trigger);
            }
            return float.PositiveInfinity;
        }

        internal void Initialize()
        {
            // The settings asset is read before the disable checks, so it must exist even when the
            // SDK is disabled.
            Eltalin_Settings settings = Resources.Load<Eltalin_Settings>("Eltalin_Settings");
            _CurrentVRPlatform = settings.VR_Platform;
            _Token = settings.Token;
            string buildId = settings.BuildID;
            LogToConsole = settings.LogToConsole;
            _TypeOfProject = settings.ProjectType;
            bool disable = settings.Disable;
            // Either the asset's Disable flag or the static Disabled flag clears _Instance before
            // any state is built, so all later public calls become no-ops.
            if (disable || Disabled)
            {
                _Instance = null;
                return;
            }

            _SessionInProgress = true;
            SessionID = Guid.NewGuid().ToString();
            SDKVersion = _CONST_eltalinVersion;
            TimeStamp = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fffK");
            bool completed = false;

            // Stores a per-device user id in PlayerPrefs once; later sessions on the same device
            // reuse it.
            if (!PlayerPrefs.HasKey("Eltalin_ID"))
            {
                PlayerPrefs.SetString("Eltalin_ID", Guid.NewGuid().ToString());
            }
            string userId = PlayerPrefs.GetString("Eltalin_ID");

            // Counts sessions started on this device: 1 the first time, then the stored value plus
            // one (2, 3, ...).
            int retention = 1;
            if (PlayerPrefs.HasKey("Eltalin_Retention"))
            {
                retention = PlayerPrefs.GetInt("Eltalin_Retention");
                retention++;
            }
            PlayerPrefs.SetInt("Eltalin_Retention", retention);

            Session = new Eltalin_Session(buildId, TimeStamp, completed, userId, retention);

            // A platform wrapper is created here only for OpenVR, while the engine wrapper is
            // always the Unity one.
            if (_CurrentVRPlatform == VRPlatform.OpenVR)
            {
                _VRPlatformWrapper = new Eltalin_VRPlatformWrapperOpenVR();
            }
            _EngineWrapper = new Eltalin_EngineWrapperUnity();

            // The VR setup and play area are read before SetContext_Internal runs. That method
            // needs _Scenes and _SessionInProgress set, so both are assigned first.
            VRSetup = GatherGeneralVRSettings();
            UpdatePlayArea();
            EngineQualitySettings = new Eltalin_EngineQualitySettings();
            Hardware = new Eltalin_Hardware();
            _Scenes = new List<Eltalin_Context>();
            // Starts with an unnamed context, so actions and moments always have a current scene
            // name.
            SetContext_Internal(string.Empty);
            _ActiveMoments = new List<Eltalin_Moment>();
            _SessionStartTime = _EngineWrapper.TimeSinceStart();
            ActivityLevels = new Eltalin_Activity(_EngineWrapper.TimeSinceStart());
            _EyeHeights = new List<float>();

            // The session is sent once here with Completed false, and again from
            // SubmitSession_Internal with Completed true.
            TransmitData(this, "sessions", false, false);
            RegisterInputListener();
            // Passing nulls makes the wrapper try to find the user root and eye camera.
            SetTransforms_Internal(null, null);
            // Looks the transforms up again after every scene load, through OnLevelWasLoaded.
            SceneManager.sceneLoaded += OnLevelWasLoaded;
            Eltalin_Logger.LogToConsole("Session started");
        }

        internal void Analyze_Internal()
        {
            // All three devices are read on every call, including the first, so that the previous
            // samples are valid on the next call.
            _CurrentHeadTrackingInfo = _VRPlatformWrapper.GetDeviceTrackingInfo(TypeOfDevice.HMD);
            _CurrentLeftHandTrackingInfo = _VRPlatformWrapper.GetDeviceTrackingInfo(TypeOfDevice.LeftHand);
            _CurrentRightHandTrackingInfo = _VRPlatformWrapper.GetDeviceTrackingInfo(TypeOfDevice.RightHand);

            // On the first call, sampling is skipped and the first activity sample is scheduled
            // for time 10.
            if (_HasInitialized)
            {
                MovementHead();
                MovementHandLeft();
                MovementHandRight();
                HeadRotationDistance();
                Performance();
                HasTracking();
                ChaperoneBoundsVisible();
                CollectMoments();
                HeadHeight();
                _VRPlatformWrapper.RegisterInputEvents();

                // The next sample time is measured from when this sample actually ran. For
                // example, a check at 25.3 against a due time of 20 samples and sets the next due
                // time to 35.3.
                if (_TimeOfActivityLevelSample < _EngineWrapper.TimeSinceStart())
                {
                    ActivityLevels.SampleActivityLevel(_EngineWrapper.TimeSinceStart());
                    _TimeOfActivityLevelSample = _EngineWrapper.TimeSinceStart() + _CONST_activityLevelInterval;
                }

                // Resends the current context every 300 units, so long scenes report before they
                // end.
                if (_TimeOfNextSceneOutputTick < _EngineWrapper.TimeSinceStart())
                {
                    TransmitData(_CurrentContext, "scenes", false, false);
                    _TimeOfNextSceneOutputTick = _EngineWrapper.TimeSinceStart() + _CONST_ticksBetweenSceneOutput;
                }
            }
            else
            {
                _TimeOfActivityLevelSample = _CONST_activityLevelInterval;
            }

            // Runs after the metrics above, so the next call compares against this call's samples.
            _PreviousHeadTrackingInfo = _CurrentHeadTrackingInfo;
            _PreviousLeftHandTrackingInfo = _CurrentLeftHandTrackingInfo;
            _PreviousRightHandTrackingInfo = _CurrentRightHandTrackingInfo;
            _HasInitialized = true;
        }

        internal void SetContext_Internal(string aContext)
        {
            // Ignored before Initialize marks the session in progress and after it is submitted.
            if (!_SessionInProgress)
            {
                return;
            }

            // The context being left is sent and archived only if its duration is above zero. A
            // context with zero duration is dropped and not archived.
            if (_CurrentContext != null)
            {
                _CurrentContext.SceneEnd(_EngineWrapper.TimeSinceStart());
                if (_CurrentContext.SceneDuration > 0f)
                {
                    TransmitData(_CurrentContext, "scenes", false, false);
                    _Scenes.Add(_CurrentContext);
                }
            }

            // A known name takes its archived context back out of _Scenes and restarts its clock.
            // Otherwise a fresh context starts at the current time.
            if (_Scenes.Any(x => x.SceneName == aContext))
            {
                _CurrentContext = _Scenes.Find(x => x.SceneName == aContext);
                _CurrentContext.RestartScene(_EngineWrapper.TimeSinceStart());
                _Scenes.Remove(_CurrentContext);
            }
            else
            {
                _CurrentContext = new Eltalin_Context(aContext, SessionID, _EngineWrapper.TimeSinceStart());
            }

            _TimeOfNextSceneOutputTick = _EngineWrapper.TimeSinceStart() + _CONST_ticksBetweenSceneOutput;

            // The initial unnamed context is not logged.
            if (aContext != string.Empty)
            {
                Eltalin_Logger.LogToConsole("Context '" + aContext + "' set");
            }
        }

        internal void RecordMoment_Internal(string aMomentName, float aMomentLength, Category aMomentCategory, TrackedObjects dynamicSensors, TrackedObjects staticSensors)
        {
            // For example, 90 becomes 60 and -5 becomes 0.
            aMomentLength = Mathf.Clamp(aMomentLength, 0f, _CONST_maximumMomentLength);

            if (_MomentsRecorded == null)
            {
                _MomentsRecorded = new Dictionary<string, int>();
            }

            // Once 50 distinct names are known, a new name is rejected. A known name falls through
            // to the duplicate check below.
            if (_MomentsRecorded.Keys.Count >= _CONST_maximumMomentsSession && !_MomentsRecorded.ContainsKey(aMomentName))
            {
                Eltalin_Logger.LogToConsole("Moment cap has been reached. Moment name: '" + aMomentName + "' not recorded");
                return;
            }

            // Each moment name can start at most once per session.
            if (_MomentsRecorded.ContainsKey(aMomentName) && _MomentsRecorded[aMomentName] >= 1)
            {
                Eltalin_Logger.LogToConsole("Already recorded a Moment with name: '" + aMomentName + "'");
                return;
            }

            // Local projects capture every accepted request.
            bool capture = true;
            if (_TypeOfProject == ProjectType.Live)
            {
                float roll = UnityEngine.Random.value;
                if (roll > _CONST_momentCaptureChance)
                {
                    Eltalin_Logger.LogToConsole("Moment not recorded since project type is set as 'Live' meaning moment capturing is random");
                    capture = false;
                }
            }

            if (capture)
            {
                // The moment records the current scene name and start time. Later Analyze calls
                // add frames until the moment reports it is done.
                _ActiveMoments.Add(new Eltalin_Moment(aMomentName, SessionID, _CurrentContext.SceneName, _EngineWrapper.TimeSinceStart(), aMomentLength, aMomentCategory.ToString(), dynamicSensors, staticSensors, 15));
                Eltalin_Logger.LogToConsole("Moment '" + aMomentName + "' started");
            }

            // The count rises even when the Live roll skipped capture, so a lost roll still uses
            // up that name for the session.
            if (_MomentsRecorded.ContainsKey(aMomentName))
            {
                _MomentsRecorded[aMomentName]++;
            }
            else
            {
                _MomentsRecorded.Add(aMomentName, 1);
            }
        }

        internal void Action_Internal(string aActionName, Category anActionCategory = Category.None, Vector3 aPos = default(Vector3), bool useCustomPos = false)
        {
            // Only sent actions add to this count; rejected duplicates do not.
            if (_ActionCount >= _CONST_maximumActionsPerSession)
            {
                Eltalin_Logger.LogToConsole("Maximum Action count per session has been reached");
                return;
            }

            if (_ActionsRecorded == null)
            {
                _ActionsRecorded = new List<string>();
            }

            if (_ActionsRecorded.Contains(aActionName))
            {
                Eltalin_Logger.LogToConsole("Action '" + aActionName + "' has already been registered this session");
                return;
            }

            _ActionsRecorded.Add(aActionName);

            // The action carries the ids of all moments in progress, which links it to them.
            string[] activeMomentIds = _ActiveMoments.Select(x => x.MomentID).ToArray();
            string sceneName = _CurrentContext.SceneName;
            Vector3 position = useCustomPos ? aPos : GetVRCameraPos();

            Eltalin_Action action = new Eltalin_Action(aActionName, SessionID, anActionCategory.ToString(), sceneName, activeMomentIds, position, _EngineWrapper.TimeSinceStart());
            TransmitData(action, "actions", false, false);
            _ActionCount++;
            Eltalin_Logger.LogToConsole("Action '" + aActionName + "' registered");
        }

        internal void CustomData_Internal(string aName, double aValue, Category aCategory = Category.None)
        {
            // Calls beyond 500 are dropped without a log message.
            if (_CustomDataCount >= _CONST_maximumCustomDataPerSession)
            {
                return;
            }

            // No duplicate check is made, so the same name can be sent several times.
            Eltalin_CustomData customData = new Eltalin_CustomData(aName, SessionID, aCategory.ToString(), aValue);
            TransmitData(customData, "customdata", false, false);
            _CustomDataCount++;
            Eltalin_Logger.LogToConsole("Custom Data '" + aName + "' registered");
        }

        internal void SubmitSession_Internal()
        {
            // Returns at once if no session is in progress. SubmitSession also clears _Instance,
            // so a repeat call through the public API never reaches here.
            if (!_SessionInProgress)
            {
                return;
            }

            Session.Completed = true;
            bool isQuittingFromEditor = false;

            // Unlike SetContext_Internal, the final context is sent and archived even when its
            // duration is zero.
            if (_CurrentContext != null)
            {
                _CurrentContext.SceneEnd(_EngineWrapper.TimeSinceStart());
                TransmitData(_CurrentContext, "scenes", false, isQuittingFromEditor);
                _Scenes.Add(_CurrentContext);
            }

            // Duration and play area are finalized, and a last activity sample is taken before the
            // averages, all before the session is sent.
            SetSessionDuration();
            UpdatePlayArea();
            ActivityLevels.SampleActivityLevel(_EngineWrapper.TimeSinceStart());
            ActivityLevels.CalculateAverages();
            TransmitData(this, "sessions", false, isQuittingFromEditor);

            // The coroutine host is queued for destruction. A later TransmitData call would create
            // a new one.
            if (Eltalin_Mono._Instance != null)
            {
                Eltalin_Mono._Instance.QueueSelfDestruction();
            }

            SceneManager.sceneLoaded -= OnLevelWasLoaded;
            // Unhooks both handlers, so the cleared instance no longer receives scene loads or
            // input events.
            _VRPlatformWrapper.InputUsedEvent -= InputListener;
            _SessionInProgress = false;
            _Instance = null;
            Eltalin_Logger.LogToConsole("Session ended");
        }

        internal void SetTransforms_Internal(Transform userTransform, Transform cameraTransform)
        {
            // Both transforms must be given. If only one is given, both are replaced with what the
            // wrapper finds.
            if (userTransform != null && cameraTransform != null)
            {
                _UserRoot = userTransform;
                _EyeCamera = cameraTransform;
                Eltalin_Logger.LogToConsole("Transforms set");
            }
            else
            {
                Transform userRoot;
                Transform eyeCamera;
                _VRPlatformWrapper.TryToGetUserTransform(out userRoot, out eyeCamera);
                _UserRoot = userRoot;
                _EyeCamera = eyeCamera;
            }
        }

        internal float DistanceBetweenPointAndDevice_Internal(Vector3 Point, TriggerType Trigger)
        {
            // Any trigger other than Headset is treated as both hands.
            if (Trigger == TriggerType.Headset)
            {
                return DistanceBetweenPointAndDeviceInfo(Point, _CurrentHeadTrackingInfo);
            }

            float leftDistance = DistanceBetweenPointAndDeviceInfo(Point, _CurrentLeftHandTrackingInfo);
            float rightDistance = DistanceBetweenPointAndDeviceInfo(Point, _CurrentRightHandTrackingInfo);
            // Returns the smaller of the two distances. For example, left 0.5 and right 0.3 give
            // 0.3; if one hand is untracked, its infinity loses and the other hand's distance is
            // returned.
            return leftDistance > rightDistance ? rightDistance : leftDistance;
        }

        internal float DistanceBetweenPointAndDeviceInfo(Vector3 Point, DeviceTrackingInfo TrackingInfo)
        {
            // An untracked or disconnected device reports infinity, so it never counts as nearest.
            if (!TrackingInfo.IsConnected || !TrackingInfo.HasTracking)
            {
                return float.PositiveInfinity;
            }
            // Device positions are in tracking space, so they are moved into world space through
            // the user root, when one is known, before the distance is measured.
            return Vector3.Distance(Point, _UserRoot != null ? _UserRoot.TransformPoint(TrackingInfo.Position) : TrackingInfo.Position);
        }

        internal void CollectMoments()
        {
            // Every active moment receives one frame per Analyze call, including a moment started
            // since the last call.
            foreach (Eltalin_Moment moment in _ActiveMoments)
            {
                bool boundsVisible = _VRPlatformWrapper.AreBoundsVisible();
                float leftLevel = 0f;
                float rightLevel = 0f;
                _EngineWrapper.AudioLevels(ref leftLevel, ref rightLevel);
                moment.CollectMomentFrame(_CurrentHeadTrackingInfo, _CurrentLeftHandTrackingInfo, _CurrentRightHandTrackingInfo, GetPlayerRigPos(), GetPlayerRigRot(), _EngineWrapper.TimeSinceStart(), boundsVisible, leftLevel, rightLevel);
            }

            // Iterates backward so removing a finished moment does not skip the one after it.
            for (int i = _ActiveMoments.Count - 1; i >= 0; i--)
            {
                if (_ActiveMoments[i].IsMomentDone(_EngineWrapper.TimeSinceStart()))
                {
                    // With collection off, finished moments are discarded without being sent.
                    if (MomentCollectionOn)
                    {
                        _ActiveMoments[i].EndMoment();
                        TransmitData(_ActiveMoments[i], "moments", UseCompression, false);
                        Eltalin_Logger.LogToConsole("Moment '" + _ActiveMoments[i].MomentName + "' finished");
                    }
                    else
                    {
                        Eltalin_Logger.LogToConsole("Moment cancelled because moment collection is off");
                    }
                    _ActiveMoments.Remove(_ActiveMoments[i]);
                }
            }
        }

        internal void SetSessionDuration()
        {
            // Rounded to three decimals; for example, 123.45678 becomes 123.457.
            Session.SessionDuration = Math.Round((double)(_EngineWrapper.TimeSinceStart() - _SessionStartTime), 3);
            Session.EndTimeStamp = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fffK");
        }

        internal void MovementHead()
        {
            // Both samples must be tracked and connected, so a position jump across a tracking
            // loss is not counted as movement.
            if (!_CurrentHeadTrackingInfo.HasTracking || !_CurrentHeadTrackingInfo.IsConnected || !_PreviousHeadTrackingInfo.HasTracking || !_PreviousHeadTrackingInfo.IsConnected)
            {
                return;
            }

            // Raw tracking-space positions are compared, so the user root's own motion is not
            // included.
            float distance = Vector3.Distance(_CurrentHeadTrackingInfo.Position, _PreviousHeadTrackingInfo.Position);
            _CurrentContext.Head.IncrementMovement(distance);
            ActivityLevels.Headset.UpdatePositionDistance(distance);
            foreach (Eltalin_Moment moment in _ActiveMoments)
            {
                moment.IncrementMovement(distance, TypeOfDevice.HMD);
            }
        }

        internal void MovementHandLeft()
        {
            if (!_CurrentLeftHandTrackingInfo.HasTracking || !_CurrentLeftHandTrackingInfo.IsConnected || !_PreviousLeftHandTrackingInfo.HasTracking || !_PreviousLeftHandTrackingInfo.IsConnected)
            {
                return;
            }

            float distance = Vector3.Distance(_CurrentLeftHandTrackingInfo.Position, _PreviousLeftHandTrackingInfo.Position);
            _CurrentContext.LeftHand.IncrementMovement(distance);
            ActivityLevels.Controller_L.UpdatePositionDistance(distance);
            foreach (Eltalin_Moment moment in _ActiveMoments)
            {
                moment.IncrementMovement(distance, TypeOfDevice.LeftHand);
            }
        }

        internal void MovementHandRight()
        {
            if (!_CurrentRightHandTrackingInfo.HasTracking || !_CurrentRightHandTrackingInfo.IsConnected || !_PreviousRightHandTrackingInfo.HasTracking || !_PreviousRightHandTrackingInfo.IsConnected)
            {
                return;
            }

            float distance = Vector3.Distance(_CurrentRightHandTrackingInfo.Position, _PreviousRightHandTrackingInfo.Position);
            _CurrentContext.RightHand.IncrementMovement(distance);
            ActivityLevels.Controller_R.UpdatePositionDistance(distance);
            foreach (Eltalin_Moment moment in _ActiveMoments)
            {
                moment.IncrementMovement(distance, TypeOfDevice.RightHand);
            }
        }

        internal void HeadRotationDistance()
        {
            if (!_CurrentHeadTrackingInfo.HasTracking || !_CurrentHeadTrackingInfo.IsConnected || !_PreviousHeadTrackingInfo.HasTracking || !_PreviousHeadTrackingInfo.IsConnected)
            {
                return;
            }

            // Adds the angle in degrees between consecutive head rotations.
            float angle = Quaternion.Angle(_CurrentHeadTrackingInfo.Rotation, _PreviousHeadTrackingInfo.Rotation);
            _CurrentContext.Head.IncrementHeadRotation(angle);
            ActivityLevels.Headset.UpdateAngularDegrees(angle);
            foreach (Eltalin_Moment moment in _ActiveMoments)
            {
                moment.IncrementHeadRotation(angle);
            }
        }

        internal void HasTracking()
        {
            // Counts only devices that are connected but untracked. A disconnected device adds
            // nothing. Each count adds this frame's delta time.
            if (!_CurrentHeadTrackingInfo.HasTracking && _CurrentHeadTrackingInfo.IsConnected)
            {
                _CurrentContext.Head.IncrementLostTracking(_EngineWrapper.Deltatime());
                foreach (Eltalin_Moment moment in _ActiveMoments)
                {
                    moment.IncrementLostTracking(_EngineWrapper.Deltatime(), TypeOfDevice.HMD);
                }
            }

            if (!_CurrentLeftHandTrackingInfo.HasTracking && _CurrentLeftHandTrackingInfo.IsConnected)
            {
                _CurrentContext.LeftHand.IncrementLostTracking(_EngineWrapper.Deltatime());
                foreach (Eltalin_Moment moment in _ActiveMoments)
                {
                    moment.IncrementLostTracking(_EngineWrapper.Deltatime(), TypeOfDevice.LeftHand);
                }
            }

            if (!_CurrentRightHandTrackingInfo.HasTracking && _CurrentRightHandTrackingInfo.IsConnected)
            {
                _CurrentContext.RightHand.IncrementLostTracking(_EngineWrapper.Deltatime());
                foreach (Eltalin_Moment moment in _ActiveMoments)
                {
                    moment.IncrementLostTracking(_EngineWrapper.Deltatime(), TypeOfDevice.RightHand);
                }
            }
        }

        internal void HeadHeight()
        {
            // Once the head height is set, no further sampling happens for the rest of the
            // session.
            if (_HasSetEyeHeight)
            {
                return;
            }

            // Worked example: after dropping samples below 80% of the 1.70 maximum, the remaining
            // sorted samples [1.60, 1.62, 1.65, 1.70] have an even count, so the median is (1.62 +
            // 1.65) / 2 = 1.635.
            if (_EyeHeights.Count >= _CONST_headHeightsNeeded)
            {
                if (_EyeHeights.Count == 0)
                {
                    VRSetup.SetHeadHeight(0f);
                    _HasSetEyeHeight = true;
                    return;
                }

                float max = _EyeHeights.Max();
                _EyeHeights.RemoveAll(x => x < max * _CONST_headHeightMaxCutoffPerc);
                _EyeHeights.Sort();

                int count = _EyeHeights.Count;
                float median;
                if (count % 2 == 0)
                {
                    median = (_EyeHeights[count / 2 - 1] + _EyeHeights[count / 2]) / 2f;
                }
                else
                {
                    median = _EyeHeights[count / 2];
                }

                VRSetup.SetHeadHeight(median);
                _HasSetEyeHeight = true;
            }
            else if (_TimeOfLastEyeHeight + _CONST_timeBetweenHeadHeights < _EngineWrapper.TimeSinceStart())
            {
                float height = _CurrentHeadTrackingInfo.Position.y;
                // Heights at or below 0.4 are skipped but still reset the timer, which delays the
                // next sample.
                if (height > 0.4f)
                {
                    _EyeHeights.Add(height);
                }
                _TimeOfLastEyeHeight = _EngineWrapper.TimeSinceStart();
            }
        }

        internal void UpdatePlayArea()
        {
            // Runs at start and at submit. The size is filled only while both rounded dimensions
            // are zero, and the bounds only while they are missing or empty, so data unavailable
            // at start can be filled at the end.
            if (Mathf.Round((float)VRSetup.PlayAreaSize.x) == 0f && Mathf.Round((float)VRSetup.PlayAreaSize.y) == 0f)
            {
                VRSetup.SetPlayAreaSize(_VRPlatformWrapper.PlayAreaSize());
            }

            if (VRSetup.PlayAreaBounds == null)
            {
                VRSetup.SetPlayAreaBounds(_VRPlatformWrapper.BoundaryPoints());
            }
            else if (VRSetup.PlayAreaBounds.Count() == 0)
            {
                VRSetup.SetPlayAreaBounds(_VRPlatformWrapper.BoundaryPoints());
            }
        }

        internal void Performance()
        {
            float refreshRate = _EngineWrapper.HeadsetRefreshRate();
            // A reported refresh rate of zero or less falls back to 90. At 90 Hz the budget is
            // about 11.11 ms, so frames under about 10.33 ms count as good, frames between that
            // and about 19.33 ms as substandard, and frames above it as bad.
            float usedRefreshRate = refreshRate > 0f ? refreshRate : 90f;
            float frameBudget = 1000f / usedRefreshRate;
            float gpuTime = _EngineWrapper.GPUTimeLastFrame();
            float goodLimit = 0.93f * frameBudget;
            float badLimit = 1.74f * frameBudget;

            if (gpuTime < goodLimit)
            {
                _CurrentContext.ScenePerformance.IncrementGoodDuration(_EngineWrapper.Deltatime());
            }
            else if (gpuTime > goodLimit && gpuTime < badLimit)
            {
                _CurrentContext.ScenePerformance.IncrementSubstandardDuration(_EngineWrapper.Deltatime());
            }
            else if (gpuTime > badLimit)
            {
                _CurrentContext.ScenePerformance.IncrementBadDuration(_EngineWrapper.Deltatime());
            }
        }

        internal void ChaperoneBoundsVisible()
        {
            // Adds this frame's delta time while the boundary is shown.
            if (_VRPlatformWrapper.AreBoundsVisible())
            {
                _CurrentContext.IncrementBoundsVisible(_EngineWrapper.Deltatime());
            }
        }

        internal void RegisterInputListener()
        {
            _VRPlatformWrapper.InputUsedEvent += InputListener;
        }

        internal void InputListener(int buttonIndex, TypeOfDevice deviceType)
        {
            // Only hand devices add button clicks to the context. Every device type counts as an
            // interaction for each active moment.
            if (deviceType == TypeOfDevice.RightHand)
            {
                _CurrentContext.RightHand.IncrementButtonClick(buttonIndex);
            }
            else if (deviceType == TypeOfDevice.LeftHand)
            {
                _CurrentContext.LeftHand.IncrementButtonClick(buttonIndex);
            }

            foreach (Eltalin_Moment moment in _ActiveMoments)
            {
                moment.IncrementInteraction(deviceType);
            }
        }

        internal Eltalin_VRSetup GatherGeneralVRSettings()
        {
            string hmdModelId = _VRPlatformWrapper.HMD_Model_ID();
            string trackingSystem = _VRPlatformWrapper.TrackingSystem();
            float ipd = _VRPlatformWrapper.IPD();
            bool asynchronous = _VRPlatformWrapper.GetAsynchronousSetting();
            string platform = _CurrentVRPlatform.ToString();

            Eltalin_VRSetup setup = new Eltalin_VRSetup(platform, hmdModelId, trackingSystem, ipd, asynchronous);

            // The render target multiplier is read only when the wrapper is the OpenVR one.
            Eltalin_VRPlatformWrapperOpenVR openVRWrapper = _VRPlatformWrapper as Eltalin_VRPlatformWrapperOpenVR;
            if (_CurrentVRPlatform == VRPlatform.OpenVR && openVRWrapper != null)
            {
                setup.SetRenderTargetMultiplier(openVRWrapper.RenderTargetMultiplier());
            }
            return setup;
        }

        internal Vector3 GetPlayerRigPos()
        {
            // Returns the origin, or identity rotation below, when no user root is known.
            return _UserRoot != null ? _UserRoot.position : Vector3.zero;
        }

        internal Quaternion GetPlayerRigRot()
        {
            return _UserRoot != null ? _UserRoot.rotation : Quaternion.identity;
        }

        internal Vector3 GetVRCameraPos()
        {
            return _EyeCamera != null ? _EyeCamera.position : Vector3.zero;
        }

        internal void OnLevelWasLoaded(Scene scene, LoadSceneMode mode)
        {
            // The scene and load mode are not used; every load just looks the transforms up again.
            SetTransforms_Internal(null, null);
        }

        internal void InstantiateEltalinMono()
        {
            // The host object survives scene loads, so one coroutine host serves the whole
            // session.
            GameObject monoObject = new GameObject("Eltalin Coroutines");
            UnityEngine.Object.DontDestroyOnLoad(monoObject);
            monoObject.AddComponent<Eltalin_Mono>();
        }

        internal void TransmitData(object objectToTransmit, string endpoint, bool compressData = false, bool isQuittingFromEditor = false)
        {
            // Creates the host on demand, then sends only if an instance exists afterward. The
            // session token goes with every payload.
            if (Eltalin_Mono._Instance == null)
            {
                InstantiateEltalinMono();
            }

            if (Eltalin_Mono._Instance != null)
            {
                Eltalin_Mono._Instance.TransmitData(objectToTransmit, endpoint, _Token, compressData, isQuittingFromEditor);
            }
        }

        /// <summary>
        /// Sent as the enum name through ToString. Every public entry point passes None.
        /// </summary>
        public enum Category
        {
            None = 0,
            Gameplay = 1,
            UI = 2,
            Interaction = 3,
            Event = 4,
        }

        /// <summary>
        /// Live makes moment capture random (see _CONST_momentCaptureChance). Local captures every
        /// moment.
        /// </summary>
        public enum ProjectType
        {
            Local = 0,
            Live = 1,
        }

        public enum TriggerType
        {
            Headset = 0,
            MotionControllers = 1,
        }

        /// <summary>
        /// The name string is stored in the VR setup as the platform.
        /// </summary>
        public enum VRPlatform
        {
            None = 0,
            OpenVR = 1,
            Oculus = 2,
        }
    }
}
