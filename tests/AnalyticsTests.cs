using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using ObdaDex;
using ObdaDex.Examples;
using ObdaDex.Misc;
using UnityEngine;
using Xunit;

public class AnalyticsTests
{
    // The first scene with analytics on, as `host --analytics` starts it, and a rig whose camera is the head.
    private static Transform StartWithAnalytics()
    {
        Run.Start("PCFirst");
        var rig = new GameObject("Rig");
        var head = new GameObject("Head") { tag = "MainCamera" };
        head.AddComponent<Camera>();
        head.transform.SetParent(rig.transform, false);
        head.transform.localPosition = new Vector3(0f, 1.7f, 0f);
        new GameObject("Eltalin").AddComponent<Eltalin_Basic>();
        return head.transform;
    }

    private static void Settle()
    {
        for (int i = 0; i < 200 && Object.FindObjectOfType<Eltalin_Mono>().IsTransmitting(); i++)
            Thread.Sleep(10);
    }

    private static JObject Last(AnalyticsCollector collector, string endpoint)
    {
        return JObject.Parse(collector.Records(endpoint).Last());
    }

    [Fact]
    public void StartingASessionSendsItWithItsSettings()
    {
        using (var collector = new AnalyticsCollector())
        {
            StartWithAnalytics();
            Run.Seconds(0.2f);
            Settle();

            Assert.True(Eltalin.IsActive());
            JObject session = Last(collector, "sessions");
            Assert.Equal("stand-in", (string)session["Session"]["BuildID"]);
            Assert.False((bool)session["Session"]["Completed"]);
            Assert.Equal("OpenVR", (string)session["VRSetup"]["VR_Platform"]);
            Eltalin.SubmitSession();
        }
    }

    [Fact]
    public void AMomentRecorderNearTheHeadRecordsItsMomentWithTheHeadsMovementAndAnAction()
    {
        using (var collector = new AnalyticsCollector())
        {
            Transform head = StartWithAnalytics();
            Eltalin.SetStateContext("Arena");
            var box = new GameObject("Box");
            var recorder = new GameObject("Door").AddComponent<Eltalin_MomentRecorder>();
            recorder._MomentName = "door";
            recorder._MomentLength = 2f;
            recorder.transform.position = new Vector3(0f, 1.7f, 0.5f);
            recorder._DynamicObjects = new List<Transform> { box.transform };
            recorder._StaticObjects = new List<Transform>();
            recorder._CustomObjects = new List<Transform>();
            Run.Seconds(0.3f);
            head.localPosition += new Vector3(1f, 0f, 0f);
            Eltalin.CustomData("score", 42);
            Run.Seconds(3f);
            Settle();

            JObject moment = Last(collector, "moments");
            Assert.Equal("door", (string)moment["MomentName"]);
            Assert.Equal("Arena", (string)moment["SceneName"]);
            Assert.Equal(0.5, (double)moment["HeadMovementActivity"]);
            Assert.Equal("Box", (string)moment["TrackingData"][0]["DynamicSensors"][0]["SensorName"]);
            JObject action = Last(collector, "actions");
            Assert.Equal("door", (string)action["ActionName"]);
            Assert.Equal((string)moment["MomentID"], (string)action["MomentIDs"][0]);
            JObject data = Last(collector, "customdata");
            Assert.Equal("score", (string)data["Name"]);
            Assert.Equal(42.0, (double)data["Value"]);
            Eltalin.SubmitSession();
        }
    }

    [Fact]
    public void QuittingSubmitsTheSessionAndWaitsUntilItIsSent()
    {
        using (var collector = new AnalyticsCollector())
        {
            StartWithAnalytics();
            Run.Seconds(1f);
            Eltalin.Action("jump", new Vector3(1f, 2f, 3f));

            Run.Press(KeyCode.Escape);
            Assert.False(Eltalin.IsActive());
            Assert.False(EngineLoop.QuitRequested);
            for (int i = 0; i < 80 && !EngineLoop.QuitRequested; i++)
            {
                Thread.Sleep(10);
                EngineLoop.Frame(Run.Frame);
            }

            Assert.True(EngineLoop.QuitRequested);
            JObject session = Last(collector, "sessions");
            Assert.True((bool)session["Session"]["Completed"]);
            Assert.True((double)session["Session"]["SessionDuration"] >= 1.0);
            Assert.Equal((string)session["SessionID"], (string)Last(collector, "scenes")["SessionID"]);
            Assert.Equal(3.0, (double)Last(collector, "actions")["PlayerPos"]["z"]);
        }
    }
}
