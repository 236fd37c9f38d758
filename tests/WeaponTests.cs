using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Weapons in the gun-pickup tutorial level, as a player uses them: a weapon lying in reach is picked up with the bare
// hand (Enter with the crosshair on it), Enter attacks, Q throws. Time runs at full speed (forced) so shots fly while
// the player stands still; enemies stand with their chest at eye level.
public class WeaponTests : IDisposable
{
    public void Dispose()
    {
        TimeControl.forcedTimeScale = -1f;
    }

    private static Transform View
    {
        get { return CameraManager.Instance.StandardCameraTransform; }
    }

    // The level, past its start (which fills every gun's ammo) and waiting for its enemies: one stands far behind the
    // player, since the level ends when none is left.
    private static void StartLevel()
    {
        Run.Start("BeltatixDarkAlley_P");
        Run.Seconds(0.5f);
        TimeControl.forcedTimeScale = 1f;
        Enemy(Ahead(-30f));
        Run.Seconds(2f);
    }

    private static Vector3 Ahead(float distance, float side = 0f)
    {
        return View.position + View.forward * distance + View.right * side;
    }

    private static BriraroAiController Enemy(Vector3 chest)
    {
        return EnemyRig.Build(chest + Vector3.down * 1.3f);
    }

    private static T Take<T>(GameObject pickupPrefab) where T : Weapon
    {
        GameObject pickup = UnityEngine.Object.Instantiate(pickupPrefab, Ahead(2f), View.rotation);
        Run.Seconds(0.2f);
        Run.Press(KeyCode.Return);
        Run.Seconds(1f);
        Assert.False(pickup.activeSelf);
        return Assert.IsType<T>(HandManager.THIS.weapon);
    }

    private static void Hold(KeyCode key, float seconds)
    {
        for (float t = 0f; t < seconds; t += Run.Frame)
            Run.Press(key);
    }

    private static Bullet[] Bullets()
    {
        return UnityEngine.Object.FindObjectsOfType<Bullet>().Where(b => b.gameObject.activeInHierarchy).ToArray();
    }

    [Fact]
    public void PickedUpPistolKillsTheEnemyInLine()
    {
        StartLevel();
        Assert.Equal(CrosshairType.None, Crosshair2D.Instance.GetCurrentType());
        BriraroAiController enemy = Enemy(Ahead(6f));
        PistolGun pistol = Take<PistolGun>(WeaponPrefabs.Pistol());
        Run.Press(KeyCode.Return);
        Run.Seconds(1f);
        Assert.True(enemy.IsDead);
        Assert.Equal(5, pistol.ammoCount);
    }

    [Fact]
    public void PistolSpendsARoundAShotThenClicksThenIsThrown()
    {
        StartLevel();
        PistolGun pistol = Take<PistolGun>(WeaponPrefabs.Pistol());
        Hold(KeyCode.Return, 0.5f);
        Assert.Single(Bullets());
        for (int shot = 2; shot <= 6; shot++)
        {
            Run.Seconds(0.5f);
            Run.Press(KeyCode.Return);
        }
        Run.Seconds(0.5f);
        Assert.Equal(6, Bullets().Length);
        Assert.Equal(0, pistol.ammoCount);
        Run.Press(KeyCode.Return);
        Run.Seconds(0.5f);
        Assert.Equal(6, Bullets().Length);
        Assert.IsType<PistolGun>(HandManager.THIS.weapon);
        Run.Press(KeyCode.Return);
        Run.Seconds(0.2f);
        Assert.IsType<TakedownWeapon>(HandManager.THIS.weapon);
        Assert.NotNull(GameObject.Find("PistolPickup(Clone)"));
    }

    [Fact]
    public void ShotgunFiresACentreBulletAndTwelveSpreadPellets()
    {
        StartLevel();
        ShotGun shotgun = Take<ShotGun>(WeaponPrefabs.Shotgun());
        Run.Press(KeyCode.Return);
        Bullet[] bullets = Bullets();
        Assert.Equal(1 + 12, bullets.Length);
        Assert.Equal(2, shotgun.ammoCount);
        Vector3[] directions = bullets.Select(b => b.GetPreservedVelocity().normalized).ToArray();
        Assert.All(directions, d => Assert.True(Vector3.Angle(d, View.forward) < 15f));
        Assert.True(directions.Max(d => Vector3.Angle(d, directions[0])) > 2f);
    }

    [Fact]
    public void MachineGunFiresABurstAClickThenIsThrown()
    {
        StartLevel();
        MachineGun machineGun = Take<MachineGun>(WeaponPrefabs.MachineGun());
        Run.Press(KeyCode.Return);
        Run.Seconds(0.5f);
        Assert.True(Bullets().Length >= 3);
        Assert.Equal(30 - Bullets().Length, machineGun.ammoCount);
        machineGun.ammoCount = 0;
        Run.Press(KeyCode.Return);
        Run.Seconds(0.5f);
        Assert.Equal(-1, machineGun.ammoCount);
        Run.Press(KeyCode.Return);
        Run.Seconds(0.2f);
        Assert.IsType<TakedownWeapon>(HandManager.THIS.weapon);
    }

    [Fact]
    public void UziFiresASeriesWhileHeldEachBulletARound()
    {
        StartLevel();
        UziGun uzi = Take<UziGun>(WeaponPrefabs.Uzi());
        Hold(KeyCode.Return, 1f);
        int fired = Bullets().Length;
        Assert.True(fired >= 6, "fired " + fired);
        Run.Seconds(0.6f);
        fired = Bullets().Length;
        Run.Seconds(0.6f);
        Assert.Equal(fired, Bullets().Length);
        Assert.Equal(30 - fired, uzi.ammoCount);
    }

    [Fact]
    public void GrenadeIsThrownArmedAndExplodesAfterItsCountdown()
    {
        StartLevel();
        Take<HandGrenade>(WeaponPrefabs.Grenade());
        Run.Press(KeyCode.Return);
        Explosive thrown = GameObject.Find("HandGrenadePickup(Clone)").GetComponent<Explosive>();
        Run.Seconds(0.5f);
        Assert.Equal(ExplosiveState.Armed, thrown.state);
        Run.Seconds(0.7f);
        Assert.Equal(ExplosiveState.Exploding, thrown.state);
        Run.Seconds(1f);
        Assert.True(thrown == null);
    }

    [Fact]
    public void BlastKillsWithinItsRadiusAndSparesOutside()
    {
        StartLevel();
        Vector3 blast = Ahead(13f);
        BriraroAiController near = Enemy(blast + View.right * 5f);
        BriraroAiController far = Enemy(blast + View.right * 11f);
        BoxCollider glass = Glass(blast + View.right * -5f);
        Explosive grenade = UnityEngine.Object.Instantiate(WeaponPrefabs.Grenade(), blast, Quaternion.identity).GetComponent<Explosive>();
        grenade.timer = grenade.countdown;
        grenade.Arm();
        Run.Seconds(1f);
        Assert.True(near.IsDead);
        Assert.False(far.IsDead);
        Assert.False(glass.enabled);
        Assert.Equal(PlayerState.None, PlayerActions.Instance.state);
    }

    [Fact]
    public void KatanaSwingShattersTheWeaponAndCutsTheEnemyInFront()
    {
        StartLevel();
        Take<Katana>(WeaponPrefabs.Katana());
        Assert.Equal(CrosshairType.Katana, Crosshair2D.Instance.GetCurrentType());
        GameObject lying = UnityEngine.Object.Instantiate(WeaponPrefabs.Pistol(), Ahead(1f), View.rotation);
        BriraroAiController enemy = Enemy(Ahead(1.8f));
        Run.Press(KeyCode.Return);
        Run.Seconds(0.2f);
        Assert.True(lying == null);
        Assert.True(enemy.IsDead);
    }

    [Fact]
    public void ThrownKatanaSticksInTheWallAndIsTakenAgain()
    {
        StartLevel();
        var wall = new GameObject("Wall");
        wall.layer = LayerMask.NameToLayer("Environment");
        wall.transform.position = Ahead(4.5f);
        wall.AddComponent<BoxCollider>().size = new Vector3(6f, 6f, 3f);
        Take<Katana>(WeaponPrefabs.Katana());
        TimeControl.forcedTimeScale = 0.2f;
        Run.Press(KeyCode.Q);
        Run.Seconds(2f);
        Rigidbody stuck = UnityEngine.Object.FindObjectOfType<KatanaPickup>().GetComponent<Rigidbody>();
        Assert.True(stuck.isKinematic);
        Assert.Equal(Vector3.zero, stuck.velocity);
        Assert.InRange(stuck.position.z, 2f, 3.5f);
        Run.Press(KeyCode.Return);
        Run.Seconds(0.5f);
        Assert.IsType<Katana>(HandManager.THIS.weapon);
    }

    [Fact]
    public void ShardMeleeKillsWithEachChunkUntilNoneIsLeft()
    {
        StartLevel();
        Take<SimpleMeleeWeapon>(WeaponPrefabs.ShardMelee(2));
        for (int chunk = 0; chunk < 2; chunk++)
        {
            BriraroAiController enemy = Enemy(Ahead(1.5f));
            Run.Press(KeyCode.Return);
            Run.Seconds(0.6f);
            Assert.True(enemy.IsDead);
        }
        Assert.IsType<TakedownWeapon>(HandManager.THIS.weapon);
    }

    [Fact]
    public void ThrownBottleStunsTheEnemyItHitsAndBreaks()
    {
        StartLevel();
        BriraroAiController enemy = Enemy(Ahead(5f));
        Take<ThrowableItemWeapon>(WeaponPrefabs.Bottle());
        Run.Press(KeyCode.Return);
        Run.Seconds(0.3f);
        Assert.True(enemy.IsStunned());
        Assert.False(enemy.IsDead);
        Assert.Null(GameObject.Find("BottlePickup(Clone)"));
    }

    [Fact]
    public void ForceShieldPushesBodiesWithinItsRadiusOnly()
    {
        StartLevel();
        Take<ForceShieldWeapon>(WeaponPrefabs.ForceShield());
        Rigidbody near = Body(Ahead(3f));
        Rigidbody far = Body(Ahead(8f));
        Run.Press(KeyCode.Return);
        Run.Seconds(0.3f);
        Assert.True(Vector3.Dot(near.velocity, View.forward) > 0f);
        Assert.Equal(Vector3.zero, far.velocity);
    }

    private static Rigidbody Body(Vector3 position)
    {
        var box = new GameObject("Box");
        box.transform.position = position;
        box.AddComponent<BoxCollider>();
        Rigidbody body = box.AddComponent<Rigidbody>();
        body.useGravity = false;
        return body;
    }

    [Fact]
    public void CrosshairShowsTheHandOnAWeaponInReachThenTheHeldGunAndItsReadiness()
    {
        StartLevel();
        UnityEngine.Object.Instantiate(WeaponPrefabs.Pistol(), Ahead(2f), View.rotation);
        Run.Seconds(0.2f);
        Assert.Equal(CrosshairType.Hand, Crosshair2D.Instance.GetCurrentType());
        Run.Press(KeyCode.Return);
        Run.Seconds(1f);
        Crosshair crosshair = Crosshair2D.Instance.GetCurrentCrosshair();
        Assert.Equal(CrosshairType.Gun, crosshair.Type);
        Assert.Equal(1f, crosshair.Renderer.material.color.a, 2);
        Run.Press(KeyCode.Return);
        Run.Seconds(Run.Frame);
        Assert.True(crosshair.Renderer.material.color.a < 0.5f);
        Run.Seconds(0.5f);
        Assert.Equal(1f, crosshair.Renderer.material.color.a, 2);
    }

    [Fact]
    public void BulletBreaksTheGlassThenShattersTheWeaponLyingBehind()
    {
        StartLevel();
        BoxCollider glass = Glass(Ahead(4f));
        Take<PistolGun>(WeaponPrefabs.Pistol());
        GameObject lying = UnityEngine.Object.Instantiate(WeaponPrefabs.Shotgun(), Ahead(7f), View.rotation);
        Run.Press(KeyCode.Return);
        Run.Seconds(1f);
        Assert.False(glass.enabled);
        Assert.True(lying == null);
        Assert.Empty(Bullets());
    }

    // A glass pane facing the player; broken, its collider is off.
    private static BoxCollider Glass(Vector3 position)
    {
        var glass = new GameObject("Glass");
        glass.layer = LayerMask.NameToLayer("Glass");
        glass.transform.position = position;
        glass.AddComponent<BreakGlass>();
        BoxCollider pane = glass.AddComponent<BoxCollider>();
        pane.size = new Vector3(2f, 2f, 0.05f);
        return pane;
    }
}
