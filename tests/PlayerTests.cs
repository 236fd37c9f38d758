using UnityEngine;
using Xunit;

// The desktop player in a level: movement drives time, jumping, attack and throw, restart, death, god mode, forced
// look, teleport, hotswitch.
public class PlayerTests
{
    // A level scene; while the host's level scene holds no player, the player is built here.
    private static GameObject StartLevel()
    {
        Run.Start("BeltatixDarkAlley_P");
        if (GameObject.FindWithTag("Player") == null)
            PlayerRig.Build();
        Run.Seconds(0.5f);
        return GameObject.FindWithTag("Player");
    }

    private static void Hold(KeyCode key, float seconds)
    {
        for (float t = 0f; t < seconds; t += Run.Frame)
            Run.Press(key);
    }

    [Fact]
    public void MovingRunsTimeStandingStillNearlyStopsIt()
    {
        GameObject player = StartLevel();
        Assert.True(Time.timeScale < 0.05f, "still: " + Time.timeScale);
        Vector3 start = player.transform.position;
        Hold(KeyCode.W, 1f);
        Assert.True(Time.timeScale > 0.9f, "moving: " + Time.timeScale);
        Assert.True(player.transform.position.z - start.z > 0.5f);
        Run.Seconds(1f);
        Assert.True(Time.timeScale < 0.05f, "still again: " + Time.timeScale);
    }

    [Fact]
    public void ForcedTimeScaleOverridesTheShifters()
    {
        StartLevel();
        TimeControl.forcedTimeScale = 0.5f;
        Hold(KeyCode.W, 0.5f);
        Assert.Equal(0.5f, Time.timeScale);
        TimeControl.forcedTimeScale = -1f;
        Run.Seconds(1f);
        Assert.True(Time.timeScale < 0.05f);
    }

    [Fact]
    public void HoldingJumpInTheAirIsASlowMotionJump()
    {
        GameObject player = StartLevel();
        float ground = player.transform.position.y;
        Hold(KeyCode.Space, 0.8f);
        Assert.True(player.transform.position.y > ground);
        Assert.Equal(0.15f, Time.timeScale, 3);
        Run.Seconds(0.3f);
        Assert.True(Time.timeScale > 0.5f, "airborne without the button: " + Time.timeScale);
        Run.Seconds(2f);
        Assert.Equal(ground, player.transform.position.y, 2);
    }

    [Fact]
    public void AttackFiresTheHeldGun()
    {
        StartLevel();
        var prefab = new GameObject("Pistol");
        prefab.SetActive(false);
        prefab.AddComponent<Gun>();
        HandManager.THIS.GiveWeapon(prefab, null);
        Run.Seconds(1f);
        var gun = (Gun)HandManager.THIS.weapon;
        int ammo = gun.ammoCount;
        Run.Press(KeyCode.Return);
        Assert.Equal(ammo - 1, gun.ammoCount);
    }

    [Fact]
    public void ThrowingTheHeldGunLeavesTheBareHand()
    {
        StartLevel();
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var pistol = new GameObject("Pistol");
        pistol.transform.SetParent(prefabs.transform, false);
        var thrown = new GameObject("ThrownPistol");
        thrown.transform.SetParent(prefabs.transform, false);
        pistol.AddComponent<Gun>().throwawayModel = thrown.AddComponent<GunPickup>();
        HandManager.THIS.GiveWeapon(pistol, null);
        Hold(KeyCode.W, 1f);
        Run.Press(KeyCode.Q);
        Run.Seconds(0.2f);
        Assert.IsType<TakedownWeapon>(HandManager.THIS.weapon);
        Assert.NotNull(GameObject.Find("ThrownPistol(Clone)"));
    }

    [Fact]
    public void HoldingRestartRestartsTheLevel()
    {
        GameObject player = StartLevel();
        int plays = LevelSetup.CurrentLevelPlayCount;
        Hold(KeyCode.R, 0.4f);
        Assert.Equal(plays, LevelSetup.CurrentLevelPlayCount);
        Hold(KeyCode.R, 0.5f);
        Run.Seconds(1f);
        Assert.Equal(plays + 1, LevelSetup.CurrentLevelPlayCount);
        Assert.True(player == null);
        Hold(KeyCode.R, 0.9f);
        Run.Seconds(1f);
        Assert.Equal(plays + 2, LevelSetup.CurrentLevelPlayCount);
    }

    [Fact]
    public void KilledPlayerDiesThenTheLevelRestarts()
    {
        GameObject player = StartLevel();
        int plays = LevelSetup.CurrentLevelPlayCount;
        PlayerActions.Instance.Kill(player.transform.position + Vector3.forward);
        Run.Seconds(0.1f);
        Assert.Equal(PlayerState.Dying, PlayerActions.Instance.state);
        Assert.Equal(0.2f, Time.timeScale, 3);
        Assert.False(player.GetComponent<PlayerController>().enabled);
        Run.Seconds(6f);
        Assert.Equal(plays + 1, LevelSetup.CurrentLevelPlayCount);
        Assert.True(player == null);
    }

    [Fact]
    public void GodModeBlocksDeath()
    {
        GameObject player = StartLevel();
        Run.Press(KeyCode.BackQuote, '`');
        foreach (char c in "god 1\r")
            Run.Press(c == '\r' ? KeyCode.Return : KeyCode.None, c);
        Run.Press(KeyCode.BackQuote, '`');
        Run.Seconds(0.5f);
        PlayerActions.Instance.Kill(player.transform.position + Vector3.forward);
        Run.Seconds(0.5f);
        Assert.Equal(PlayerState.None, PlayerActions.Instance.state);
    }

    [Fact]
    public void ForcedLookTurnsTheViewToTheTarget()
    {
        StartLevel();
        Vector3 target = CameraManager.Instance.StandardCameraTransform.position + new Vector3(10f, 0f, 0f);
        PlayerActions.Instance.LockLookAtPosition(target);
        Run.Seconds(3f);
        Vector3 toTarget = target - CameraManager.Instance.StandardCameraTransform.position;
        Assert.True(Vector3.Angle(CameraManager.Instance.StandardCameraTransform.forward, toTarget) < 10f);
        PlayerActions.Instance.ReleaseLookAt();
    }

    [Fact]
    public void InstantTeleportMovesThePlayer()
    {
        GameObject player = StartLevel();
        PlayerActions.InstantTeleport(new Vector3(5f, 1.6f, 5f), Quaternion.identity);
        Run.Seconds(0.2f);
        Assert.Equal(5f, player.transform.position.x, 2);
        Assert.Equal(5f, player.transform.position.z, 2);
    }

    [Fact]
    public void HotswitchIntoAnObjectMovesThePlayerThere()
    {
        GameObject player = StartLevel();
        new GameObject("LevelFlowControl").AddComponent<LevelFlowControl>();
        new GameObject("AIEnvironment").AddComponent<AIEnvironment>();
        var server = new GameObject("Server");
        server.transform.position = new Vector3(4f, 1.6f, 6f);
        HotswitchableObject target = server.AddComponent<HotswitchableObject>();
        PlayerActions.Possess(server);
        Run.Seconds(2f);
        Assert.True(target.EnteringStarted);
        Assert.Equal(4f, player.transform.position.x, 2);
        Assert.Equal(6f, player.transform.position.z, 2);
    }

    [Fact]
    public void TheHeadAnimationFollowsTheTimeScaleAndTheBodyModelShowsOnlyInTheHackerRoom()
    {
        GameObject player = StartLevel();
        Assert.Equal(Time.timeScale, Object.FindObjectOfType<PlayerHeadMovement>().GetComponent<Animator>().GetFloat("Timescale"));
        Assert.False(player.transform.Find("PlayerBodyModel").gameObject.activeSelf);
        Run.Start("LevelTest#77 HackerRoom");
        Run.Seconds(0.5f);
        Assert.True(GameObject.Find("PlayerBodyModel").activeSelf);
    }

    [Fact]
    public void RandomStartPointsPutThePlayerOnOneOfThem()
    {
        GameObject player = StartLevel();
        var points = new GameObject("StartPoints");
        for (int i = 1; i <= 3; i++)
        {
            var point = new GameObject("Point" + i);
            point.transform.SetParent(points.transform, false);
            point.transform.position = new Vector3(10f * i, 0f, 0f);
        }
        points.AddComponent<RandomStartPoints>();
        Run.Seconds(0.2f);
        Assert.True(points == null);
        Assert.Contains(Mathf.RoundToInt(player.transform.position.x), new[] { 10, 20, 30 });
    }

    [Fact]
    public void HotswitchIntoAnEnemyTakesItsPlaceAndItsOldBodyDiesWhereThePlayerStood()
    {
        GameObject player = StartLevel();
        BriraroAiController enemy = EnemyRig.Build(new Vector3(0f, 0f, 8f), EnemyRig.Pistol());
        Run.Seconds(0.2f);
        Run.Press(KeyCode.E);
        Run.Seconds(2f);
        Assert.Equal(8f, player.transform.position.z, 0);
        Assert.Equal(0f, enemy.transform.position.z, 1);
        Assert.True(enemy.IsDead);
        Assert.IsType<PistolGun>(HandManager.THIS.weapon);
        Assert.True(PlayerControllerBase.Instance.PlayerControlled);
    }
}
