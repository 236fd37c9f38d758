using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Monitor screens, the black/red material switch, camera fades and one-shot triggers, built in a scene that holds
// nothing else.
public class ScenePropsTests
{
    private static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    [Fact]
    public void SwitchingTheDistributorChangesEveryScreenAndTheSheetFrameAdvances()
    {
        Run.Start("Props");
        var still = new Texture2D(4, 4);
        var sheet = new Texture2D(8, 8);
        var collector = new GameObject("Distributors");
        var stillDefinition = Child(collector, "Still").AddComponent<MonitorScreenTextureDistributor>();
        stillDefinition.distributorName = "Still";
        stillDefinition.screenTexture = still;
        var sheetDefinition = Child(collector, "Sheet").AddComponent<MonitorScreenSpriteSheetDistributor>();
        sheetDefinition.distributorName = "Sheet";
        sheetDefinition.textureOnScreen = sheet;
        sheetDefinition.framesHorizontally = 2;
        sheetDefinition.framesVertically = 2;
        sheetDefinition.framesPerSecond = 4f;
        collector.AddComponent<MonitorScreenDistributorCollector>();

        var wall = new GameObject("Wall");
        wall.SetActive(false);
        var screens = new List<Material>();
        for (int i = 0; i < 2; i++)
        {
            GameObject screen = Child(wall, "Screen" + i);
            screens.Add(screen.AddComponent<MeshRenderer>().material);
            screen.AddComponent<MonitorScreenController>().singleSpritesheetControllerArray =
                new[] { screen.AddComponent<SingleSlotSpritesheetMaterialController>() };
        }
        var switcher = wall.AddComponent<MonitorScreenDistributorSwitcher>();
        switcher.tempStartDistributorName = "Still";
        wall.SetActive(true);
        Run.Seconds(0.2f);
        Assert.All(screens, m => Assert.Same(still, m.GetTexture("_MainTex")));

        switcher.SwitchDistributor("Sheet");
        var frames = new HashSet<float>();
        for (int i = 0; i < 24; i++)
        {
            Run.Seconds(Run.Frame);
            Assert.All(screens, m => Assert.Same(sheet, m.GetTexture("_MainTex")));
            frames.Add(screens[0].GetFloat("_Frame"));
        }
        Assert.Equal(new HashSet<float> { 0f, 1f, 2f, 3f }, frames);
    }

    [Fact]
    public void BlackSwitchSpreadsFromTheFirstEffectAndRedComesBack()
    {
        Run.Start("Props");
        var manager = new GameObject("Switch").AddComponent<MaterialSwitchEffectManager>();
        MaterialSwitchEffect previous = null;
        for (int i = 0; i < 3; i++)
        {
            var body = new GameObject("Body" + i);
            body.AddComponent<MeshRenderer>();
            var effect = body.AddComponent<MaterialSwitchEffect>();
            effect.Manager = manager;
            effect.Renderer = body.AddComponent<RendererWrapper>();
            if (previous != null)
            {
                previous.ConnectedEffects.Add(effect);
                effect.ConnectedEffects.Add(previous);
            }
            manager.MaterialSwitchEffects.Add(effect);
            previous = effect;
        }
        manager.StartSwitchEffect();
        Run.Seconds(0.15f);
        Assert.True(manager.IsSwitchingEffect);
        Assert.True(manager.MaterialSwitchEffects[0].BlackFocusProgress > manager.MaterialSwitchEffects[2].BlackFocusProgress);
        Run.Seconds(1f);
        Assert.All(manager.MaterialSwitchEffects, e => Assert.Equal(1f, e.Renderer.material.GetFloat("_BlackFocus")));
        Assert.False(manager.IsSwitchingEffect);

        manager.StopSwitchEffect();
        Run.Seconds(8.5f);
        Assert.Equal(0f, manager.MaterialSwitchEffects[2].Renderer.material.GetFloat("_BlackFocus"));
        Assert.Equal(1f, manager.MaterialSwitchEffects[0].Renderer.material.GetFloat("_BlackFocus"));
        Run.Seconds(4f);
        Assert.All(manager.MaterialSwitchEffects, e => Assert.Equal(0f, e.Renderer.material.GetFloat("_BlackFocus")));
        Assert.False(manager.IsSwitchingEffect);
    }

    [Fact]
    public void MindControlWordsShowOneAfterAnotherThenTheSequenceCompletes()
    {
        Run.Start("Props");
        var mind = new GameObject("MindController").AddComponent<MindController>();
        bool completed = false;
        MindControlSequence sequence = mind.Sequence();
        sequence.AddWord("KILL", 0.5f).SetDurationMultiplier(1f).AddWord("THEM", 0.5f);
        sequence.OnComplete = () => completed = true;
        Run.Seconds(0.1f);
        Assert.NotNull(mind.transform.Find("MindControlWord KILL"));
        Assert.Null(mind.transform.Find("MindControlWord THEM"));
        Run.Seconds(0.6f);
        Assert.NotNull(mind.transform.Find("MindControlWord THEM"));
        Assert.False(completed);
        Run.Seconds(1.2f);
        Assert.True(completed);
        Assert.Equal(0, mind.transform.childCount);
    }

    [Fact]
    public void CameraFadesOutToBlackAndBackIn()
    {
        Run.Start("Props");
        new GameObject("UICamera").AddComponent<Camera>();
        var cameraObject = new GameObject("_Camera");
        var prefab = cameraObject.AddComponent<StandardCameraPrefab>();
        prefab.StandardCamera = cameraObject.AddComponent<Camera>();
        var rig = new GameObject("CameraRig");
        rig.SetActive(false);
        var cameras = rig.AddComponent<CameraManager>();
        cameras.Container = Child(rig, "Container").transform;
        cameras.FadeOutTexture = Child(rig, "Fade").AddComponent<Image>();
        rig.SetActive(true);
        Run.Seconds(0.1f);
        Assert.True(cameras.StandardCamera.enabled);

        cameras.FadeOut(0.5f);
        Run.Seconds(0.25f);
        Assert.InRange(cameras.BlacknessFade, 0.1f, 0.9f);
        Run.Seconds(0.4f);
        Assert.Equal(1f, cameras.FadeOutTexture.color.a);
        Assert.False(cameras.StandardCamera.enabled);

        cameras.FadeIn(0.2f);
        Run.Seconds(0.35f);
        Assert.Equal(0f, cameras.FadeOutTexture.color.a);
        Assert.True(cameras.StandardCamera.enabled);
    }

    [Fact]
    public void MovieTriggerPlaysOnceOnThePlayersEntryAndGoesAtTheEnd()
    {
        Run.Start("Props");
        var trigger = new GameObject("MovieTrigger");
        trigger.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
        var movie = trigger.AddComponent<MoviePlayer>();
        movie.lengthSeconds = 1f;
        trigger.AddComponent<AudioSource>();
        trigger.AddComponent<MovieTrigger>();
        var player = new GameObject("Player");
        player.tag = "Player";
        player.AddComponent<BoxCollider>();
        player.AddComponent<Rigidbody>().isKinematic = true;
        player.transform.position = new Vector3(10f, 0f, 0f);
        Run.Seconds(0.2f);
        Assert.False(movie.play);

        player.transform.position = Vector3.zero;
        Run.Seconds(0.3f);
        Assert.True(movie.play);
        float played = movie.videoTime;
        player.transform.position = new Vector3(10f, 0f, 0f);
        Run.Seconds(0.1f);
        player.transform.position = Vector3.zero;
        Run.Seconds(0.1f);
        Assert.True(movie.videoTime > played);

        Run.Seconds(1f);
        Assert.True(trigger == null);
    }
}
