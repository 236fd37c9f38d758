using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Assets.NGif;
using Assets.Scripts.Utilities;
using UnityEngine;
using Utilities.Replays;
using Xunit;

// Replays: a level records itself to an mp4 with its .replayspec, the list and the replay player, the edit screen,
// the upload to the share server (stubs/ReplayServer) and the GIF upload.
public class ReplayTests
{
    private const string Level = "BeltatixDarkAlley_P";

    private static readonly string Folder = Path.Combine(Application.persistentDataPath, "Screenshots", "Replays");

    // A level played for a few seconds and then won: the capture ends, its file is finished and its upload is tried.
    // Frames are given real time too, as the encoder's pipe works on its own thread.
    internal static void PlayAndWin()
    {
        if (Directory.Exists(Folder))
            Directory.Delete(Folder, true);
        Run.Start(Level, replays: true);
        Play(2f);
        // The win, as the level's KillemAllEnding sets it: the capture ends once the level is finished.
        PlayerActionsBase.Instance.state = PlayerState.LevelWin;
        for (int i = 0; i < 400 && ReplayManager.Instance.IsCapturing; i++)
            Play(Run.Frame);
    }

    private static void Play(float seconds)
    {
        for (float t = 0f; t < seconds; t += Run.Frame)
        {
            EngineLoop.Frame(Run.Frame);
            Thread.Sleep(10);
        }
    }

    private static void PlayUntil(Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++)
            Play(Run.Frame);
    }

    // The video's length as ffprobe reads it; 0 when it can't read the file.
    private static double Duration(string video)
    {
        var ffprobe = Process.Start(new ProcessStartInfo("ffprobe", "-v quiet -show_entries format=duration -of csv=p=0 \"" + video + "\"")
        {
            RedirectStandardOutput = true
        });
        string output = ffprobe.StandardOutput.ReadToEnd();
        ffprobe.WaitForExit();
        double duration;
        return ffprobe.ExitCode == 0 && double.TryParse(output, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out duration) ? duration : 0;
    }

    [Fact]
    public void AWonLevelLeavesAnMp4AndASpecNamingTheLevel()
    {
        PlayAndWin();

        string video = Directory.GetFiles(Folder, "*.mp4").Single();
        Assert.True(Duration(video) > 0.1);
        string spec = File.ReadAllText(Path.ChangeExtension(video, ".replayspec"));
        Assert.Contains("\"LevelName\": \"" + Level + "\"", spec);
        Assert.Contains("\"Victory\": true", spec);
    }

    // A won level hands on at once, as a level's end loads the next one, while its capture is still draining; the next
    // level, OilTank2, is won as it starts: each capture is written with its spec and uploaded once, in its turn.
    [Fact]
    public void ALevelHandingOnAtOnceUploadsEachLevelsCaptureOnce()
    {
        if (Directory.Exists(Folder))
            Directory.Delete(Folder, true);
        using (var server = new ReplayServer())
        {
            Run.Start(Level, replays: true);
            Play(2f);
            PlayerActionsBase.Instance.state = PlayerState.LevelWin;
            PlayUntil(() => ReplayManager.Instance.IsCaptureEnding);
            LevelSetup.CurrentLevelInfo = LevelSetup.GetLevelInfoBySceneFileName("OilTank2");
            LevelSetup.LoadLevel("OilTank2");
            PlayUntil(() => server.Uploads.Count == 2);
            Play(1f);

            Assert.Equal(new[] { Level, "OilTank2" }, server.Uploads.Select(u => u.Headers["X-Level"]));
            foreach (ReplayServer.Upload upload in server.Uploads)
            {
                string video = Directory.GetFiles(Folder, "*_" + upload.Headers["X-Level"] + ".mp4").Single();
                Assert.Equal(File.ReadAllBytes(video), upload.File);
                Assert.True(Duration(video) > 0.1);
            }
        }
    }

    [Fact]
    public void TheListHoldsTheNewReplayAndThePlayerPlaysItFromItsFileUrl()
    {
        PlayAndWin();

        ReplayManager.EncodedReplaySpec spec = ReplayManager.Instance.GetCompleteReplayList().Single();
        Assert.Equal(Level, spec.LevelName);
        MovieTexture movie = ReplayManager.Instance.GetMostRecentReplayForCurrentLevel();
        Assert.Equal("file://" + spec.Path, movie.name);
        var screen = new GameObject("ReplayScreen");
        BlitRenderTexture blit = screen.AddComponent<BlitRenderTexture>();
        screen.AddComponent<ReplayPlayer>().PlayReplay(movie);
        Run.Seconds(Run.Frame);
        Assert.Same(movie, blit.SrcTexture);
        Assert.True(movie.isPlaying && movie.loop);
        screen.GetComponent<ReplayPlayer>().StopReplay();
        Assert.Null(blit.SrcTexture);
    }

    [Fact]
    public void TheEditScreenMarksAClipWhileHeldDiscardsItAndLeavesToTheEnding()
    {
        Run.Start(Level);
        SHGUI.Instance.LaunchAppByName("APPeditreplay");
        Run.Seconds(0.5f);

        // The marking prompt blinks: it is looked for on every frame the key is held.
        string held = string.Empty;
        for (float t = 0f; t < 1f; t += Run.Frame)
        {
            Run.Press(KeyCode.Return);
            held += Run.Screen;
        }
        Assert.Contains("EDITREPLAY_RECORDING", held);
        Run.Seconds(0.5f);
        Assert.Contains("EDITREPLAY_UPLOADCLIP_INPUT", Run.Screen);
        Run.Press(KeyCode.Q);
        Run.Seconds(0.5f);
        Assert.Contains("EDITREPLAY_UPLOADFULL_INPUT", Run.Screen);
        Assert.DoesNotContain("EDITREPLAY_UPLOADCLIP_INPUT", Run.Screen);
        // Esc hands back to the level's ending: the win chant.
        Run.Press(KeyCode.Escape);
        Run.Seconds(0.2f);
        Assert.Contains("SUPER", Run.Screen);
        Run.Seconds(1f);
        Assert.DoesNotContain(SHGUI.Instance.views, v => v is APPeditreplay);
    }

    [Fact]
    public void TheUploadToTheShareServerGivesALinkToTheVideo()
    {
        var log = new StringWriter();
        TextWriter error = Console.Error;
        Console.SetError(TextWriter.Synchronized(log));
        try
        {
            using (var server = new ReplayServer())
            {
                PlayAndWin();
                PlayUntil(() => SaveManager.Instance.SaveData.ContainsKey("repleyUploaded"));

                ReplayServer.Upload upload = server.Uploads.Single();
                Assert.Equal(Level, upload.Headers["X-Level"]);
                string link = log.ToString().Split('\n').Single(l => l.StartsWith("done: ")).Substring(6).Trim();
                Assert.Equal("http://127.0.0.1:47616/s/" + upload.Id, link);
                byte[] video = new HttpClient().GetByteArrayAsync(link).Result;
                Assert.Equal(File.ReadAllBytes(Directory.GetFiles(Folder, "*.mp4").Single()), video);
            }
        }
        finally
        {
            Console.SetError(error);
        }
    }

    // The error stays on the screen until the next scene (here the menu, as Q in the endless summary loads it), which
    // starts without it.
    [Fact]
    public void AnUploadWithTheServerDownShowsTheErrorUntilTheNextScene()
    {
        PlayAndWin();
        PlayUntil(() => Run.Screen.Contains("UPLOADING"));

        Assert.Contains("ERROR", Run.Screen);
        Assert.Contains("UPLOADING", Run.Screen);
        Assert.False(SaveManager.Instance.SaveData.ContainsKey("repleyUploaded"));
        LevelSetup.LoadLevel("SHMenu");
        Run.Seconds(0.5f);
        Assert.DoesNotContain("UPLOADING", Run.Screen);
    }

    [Fact]
    public void AGifUploadIsStoredUnderItsKey()
    {
        string gif = Path.Combine(Application.persistentDataPath, "clip.gif");
        byte[] bytes = Enumerable.Range(0, 10000).Select(i => (byte)i).ToArray();
        File.WriteAllBytes(gif, bytes);
        using (var server = new ReplayServer())
        using (var finished = new ManualResetEventSlim())
        {
            int status = 0;
            string key = null;
            GfycatUpload.PostGifAsync(gif, null, (response, k) =>
            {
                status = (int)response.StatusCode;
                key = k;
                finished.Set();
            });

            Assert.True(finished.Wait(5000));
            Assert.Equal(200, status);
            ReplayServer.Upload upload = server.Uploads.Single();
            Assert.Equal(key, upload.Id);
            Assert.Equal("image/gif", upload.Fields["Content-Type"]);
            Assert.Equal(bytes, upload.File);
        }
        // With the server down the upload still ends, without a response.
        using (var finished = new ManualResetEventSlim())
        {
            bool answered = true;
            GfycatUpload.PostGifAsync(gif, null, (response, k) =>
            {
                answered = response != null;
                finished.Set();
            });
            Assert.True(finished.Wait(5000));
            Assert.False(answered);
        }
    }

    [Fact]
    public void QuittingDuringACaptureStillFinishesTheVideo()
    {
        if (Directory.Exists(Folder))
            Directory.Delete(Folder, true);
        Run.Start(Level, replays: true);
        Play(2f);
        Application.Quit();
        Run.Seconds(Run.Frame);

        Assert.False(ReplayManager.Instance.IsCapturing);
        string video = Directory.GetFiles(Folder, "*.mp4").Single();
        for (int i = 0; i < 50 && Duration(video) == 0; i++)
            Thread.Sleep(100);
        Assert.True(Duration(video) > 0.1);
        Assert.Empty(Directory.GetFiles(Folder, "*.replayspec"));
    }

    // Ctrl+C in the running program quits through Application.Quit, as Esc does: the video is still finished.
    [Fact]
    public void CtrlCInTheProgramStillFinishesTheVideo()
    {
        if (Directory.Exists(Folder))
            Directory.Delete(Folder, true);
        // Started with Ctrl+C's signal at its default, also where the tests run with it ignored (a background job).
        var host = Process.Start(new ProcessStartInfo("env", "--default-signal=INT dotnet \"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" " + Level)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        });
        host.BeginOutputReadLine();
        host.BeginErrorReadLine();
        for (int i = 0; i < 100 && !(Directory.Exists(Folder) && Directory.GetFiles(Folder, "*.mp4").Length > 0); i++)
            Thread.Sleep(100);
        Thread.Sleep(2000);
        Process.Start("kill", "-INT " + host.Id).WaitForExit();

        bool exited = host.WaitForExit(10000);
        if (!exited)
            host.Kill(true);
        Assert.True(exited);
        Assert.Equal(0, host.ExitCode);
        string video = Directory.GetFiles(Folder, "*.mp4").Single();
        for (int i = 0; i < 50 && Duration(video) == 0; i++)
            Thread.Sleep(100);
        Assert.True(Duration(video) > 0.1);
    }

    [Fact]
    public void WorkHandedOverFromAnotherThreadRunsOnTheMainThreadInTheNextFrame()
    {
        Run.Start(Level);
        int ranOn = 0;
        var worker = new Thread(() => DelayedInvokeMarshal.Instance.Enqueue(() => ranOn = Environment.CurrentManagedThreadId, 0f, true));
        worker.Start();
        worker.Join();
        Assert.Equal(0, ranOn);

        Run.Seconds(Run.Frame);
        Assert.Equal(Environment.CurrentManagedThreadId, ranOn);
    }
}
