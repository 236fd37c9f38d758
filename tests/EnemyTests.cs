using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Enemies in a level, built by host/EnemyRig.cs: walking, aiming, picking up, shooting and punching; the hit reactions
// by body part and hit kind; scripted enemies; hazards. Time runs at full speed (forced) so enemies act while the
// player stands at the origin looking along +z.
public class EnemyTests : IDisposable
{
    public void Dispose()
    {
        TimeControl.forcedTimeScale = -1f;
    }

    private static void StartLevel()
    {
        Run.Start("BeltatixDarkAlley_P");
        Run.Seconds(0.2f);
        TimeControl.forcedTimeScale = 1f;
    }

    private static Vector3 Eye
    {
        get { return CameraManager.Instance.StandardCameraTransform.position; }
    }

    // An enemy out of the player's sight, standing still: the rules of a hit do not depend on its mind.
    private static BriraroAiController Standing(Vector3 position)
    {
        BriraroAiController enemy = EnemyRig.Build(position);
        enemy.sightRange = 0f;
        Run.Seconds(0.1f);
        return enemy;
    }

    private static BriraroAiBodyPart Part(BriraroAiController enemy, string name)
    {
        return enemy.transform.Find("Body/" + name).GetComponent<BriraroAiBodyPart>();
    }

    // A body flung from one metre in front of the part straight into it.
    private static T Fling<T>(BriraroAiBodyPart part, T thing) where T : Component
    {
        thing.transform.position = part.transform.position + -Vector3.forward;
        Rigidbody body = thing.GetComponent<Rigidbody>();
        body.isKinematic = false;
        body.useGravity = false;
        body.velocity = Vector3.forward * 10f;
        return thing;
    }

    private static Bullet Shoot(BriraroAiBodyPart part)
    {
        var bullet = new GameObject("Bullet");
        bullet.AddComponent<BoxCollider>().size = new Vector3(0.05f, 0.05f, 0.3f);
        bullet.AddComponent<Rigidbody>();
        Bullet logic = Fling(part, bullet.AddComponent<Bullet>());
        logic.enemyImpactParticlesPrefab = new GameObject("Impact");
        logic.enemyImpactParticlesPrefab.SetActive(false);
        logic.Launch(Vector3.forward * 10f, null, 0, false);
        return logic;
    }

    private static GunPickup Throw(BriraroAiBodyPart part)
    {
        GunPickup pickup = UnityEngine.Object.Instantiate(WeaponPrefabs.Pistol()).GetComponent<GunPickup>();
        pickup.SetJustThrownByPlayer(true);
        return Fling(part, pickup);
    }

    [Fact]
    public void ArmedEnemyTurnsToThePlayerAndShootsThemDead()
    {
        StartLevel();
        BriraroAiController enemy = EnemyRig.Build(new Vector3(0f, 0f, 8f), EnemyRig.Pistol());
        Run.Seconds(0.5f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Bullet>());
        Run.Seconds(1f);
        Assert.True(Vector3.Angle(enemy.transform.forward, -Vector3.forward) < 10f);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Bullet>(), b => b.CompareTag("EnemyBullet"));
        Run.Seconds(1f);
        Assert.Equal(PlayerState.Dying, PlayerActions.Instance.state);
    }

    [Fact]
    public void UnarmedEnemyWalksToAWeaponLyingNearAndTakesIt()
    {
        StartLevel();
        BriraroAiController enemy = EnemyRig.Build(new Vector3(0f, 0f, 12f));
        GameObject pistol = EnemyRig.Pistol().GetComponent<GunBriraroAiWeapon>().pickupPrefab.gameObject;
        GameObject lying = UnityEngine.Object.Instantiate(pistol, new Vector3(3f, 0.1f, 12f), Quaternion.identity);
        Run.Seconds(1f);
        Assert.Equal(BriraroAiControllerBase.MovementType.Walk, enemy.MovementType);
        Run.Seconds(2f);
        Assert.True(lying == null);
        Assert.IsType<GunBriraroAiWeapon>(enemy.weapon);
    }

    [Fact]
    public void UnarmedEnemyWithNothingToTakeWalksUpAndPunches()
    {
        StartLevel();
        BriraroAiController enemy = EnemyRig.Build(new Vector3(0f, 0f, 4f));
        Run.Seconds(0.5f);
        Assert.IsType<MeleeBriraroAiWeapon>(enemy.weapon);
        Assert.Equal(PlayerState.None, PlayerActions.Instance.state);
        Run.Seconds(3f);
        Assert.True(enemy.transform.position.z < 1.3f);
        Assert.Equal(PlayerState.Dying, PlayerActions.Instance.state);
    }

    [Fact]
    public void PlayersShotKillsTheEnemyAndTheLevelsEnemyCountDrops()
    {
        StartLevel();
        Standing(new Vector3(0f, 0f, -30f));
        BriraroAiController enemy = EnemyRig.Build(new Vector3(0f, Eye.y - 1.3f, 6f));
        GameObject pistol = UnityEngine.Object.Instantiate(WeaponPrefabs.Pistol(), Eye + Vector3.forward * 2f, Quaternion.identity);
        Run.Seconds(0.2f);
        Run.Press(KeyCode.Return);
        Run.Seconds(1f);
        Assert.Equal(2, BriraroAiManager.CURRENT.GetCurrentEnemyCount());
        int kills = LevelSetup.CurrentGameKills;
        Run.Press(KeyCode.Return);
        Run.Seconds(1f);
        Assert.True(enemy.IsDead);
        Assert.Equal(1, BriraroAiManager.CURRENT.GetCurrentEnemyCount());
        Assert.Equal(kills + 1, LevelSetup.CurrentGameKills);
    }

    [Fact]
    public void ThrownWeaponStunsTheEnemyWhichDropsItsGunAndASecondThrowKills()
    {
        StartLevel();
        BriraroAiController enemy = EnemyRig.Build(new Vector3(0f, Eye.y - 1.3f, 5f), EnemyRig.Pistol());
        enemy.sightRange = 0f;
        UnityEngine.Object.Instantiate(WeaponPrefabs.Pistol(), Eye + Vector3.forward * 2f, Quaternion.identity);
        Run.Seconds(0.2f);
        Run.Press(KeyCode.Return);
        Run.Seconds(1f);
        Run.Press(KeyCode.Q);
        Run.Seconds(0.5f);
        Assert.True(enemy.IsStunned());
        Assert.Null(enemy.weapon);
        Assert.IsType<GunPickup>(enemy.GetLastDroppedWeapon());
        Throw(Part(enemy, "Head"));
        Run.Seconds(0.3f);
        Assert.True(enemy.IsDead);
    }

    [Fact]
    public void PunchedEnemyDropsItsGunWhichFallsToTheFloorAndLiesThere()
    {
        StartLevel();
        BriraroAiController enemy = EnemyRig.Build(new Vector3(0f, Eye.y - 1.3f, 1.5f), EnemyRig.Pistol());
        enemy.sightRange = 0f;
        Run.Seconds(0.2f);
        Run.Press(KeyCode.Return);
        Run.Seconds(1.5f);
        Assert.Equal(0f, enemy.GetLastDroppedWeapon().GetComponent<Collider>().bounds.min.y, 2);
    }

    [Fact]
    public void SpawnerBringsItsEnemyInAfterItsDelayAndCountsTillThen()
    {
        StartLevel();
        var place = new GameObject("Spawner");
        place.transform.position = new Vector3(0f, 0f, 30f);
        BriraroAiSpawner spawner = place.AddComponent<BriraroAiSpawner>();
        spawner.enemyPrefab = EnemyRig.Prefab();
        spawner.spawnDelay = 1f;
        Run.Seconds(0.5f);
        Assert.Equal(0, BriraroAiManager.CURRENT.GetCurrentEnemyCount());
        Assert.False(BriraroAiManager.CURRENT.AreAllSpawned());
        Run.Seconds(1f);
        Assert.True(BriraroAiManager.CURRENT.AreAllSpawned());
        Assert.Equal(30f, BriraroAiManager.CURRENT.controllers.Single().transform.position.z, 2);
    }

    [Fact]
    public void ANoiseAlertsOnlyTheEnemiesWithinItsRadius()
    {
        StartLevel();
        BriraroAiController near = Standing(new Vector3(0f, 0f, 8f));
        BriraroAiController far = Standing(new Vector3(0f, 0f, 14f));
        Run.Seconds(0.5f);
        Assert.Equal(BriraroAiControllerBase.MovementType.Idle, near.MovementType);
        BriraroAiManager.CURRENT.AlertInRadius(Vector3.zero, 10f, 0f, 0f);
        Run.Seconds(0.5f);
        Assert.Equal(BriraroAiControllerBase.MovementType.Walk, near.MovementType);
        Assert.Equal(BriraroAiControllerBase.MovementType.Idle, far.MovementType);
    }

    [Fact]
    public void StunWearsOffAndTheEnemyGoesOn()
    {
        StartLevel();
        BriraroAiController enemy = Standing(new Vector3(0f, 0f, 20f));
        enemy.Stun(Vector3.forward);
        Run.Seconds(enemy.stunDuration - 0.3f);
        Assert.True(enemy.IsStunned());
        Run.Seconds(0.5f);
        Assert.False(enemy.IsStunned());
    }

    [Fact]
    public void BulletShattersTheLimbItHitsAndKills()
    {
        StartLevel();
        BriraroAiController enemy = Standing(new Vector3(0f, 0f, 20f));
        BriraroAiBodyPart arm = Part(enemy, "LeftUpperArm");
        Bullet bullet = Shoot(arm);
        Run.Seconds(0.3f);
        Assert.True(enemy.IsDead);
        Assert.True(arm.BodyPartMeshCutter.IsCutOff());
        Assert.False(Part(enemy, "Head").BodyPartMeshCutter.IsCutOff());
        Assert.True(bullet == null);
        Assert.Equal(0, BriraroAiManager.CURRENT.GetCurrentEnemyCount());
    }

    [Fact]
    public void BulletOnArmourBreaksTheArmourAndOnlyStuns()
    {
        StartLevel();
        BriraroAiController enemy = Standing(new Vector3(0f, 0f, 20f));
        BriraroAiBodyPart torso = Part(enemy, "Torso");
        var armour = new GameObject("Armour");
        armour.transform.SetParent(torso.transform, false);
        torso.BodyPartMeshCutter.Armor = armour;
        Shoot(torso);
        Run.Seconds(0.3f);
        Assert.False(enemy.IsDead);
        Assert.True(enemy.IsStunned());
        Assert.False(torso.BodyPartMeshCutter.IsArmored);
        Assert.False(armour.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void ThrownKatanaShattersTheLimbItMeets()
    {
        StartLevel();
        BriraroAiController enemy = Standing(new Vector3(0f, 0f, 20f));
        BriraroAiBodyPart arm = Part(enemy, "RightUpperArm");
        KatanaPickup katana = UnityEngine.Object.Instantiate(WeaponPrefabs.Katana()).GetComponent<KatanaPickup>();
        Fling(arm, katana);
        Run.Seconds(0.3f);
        Assert.True(enemy.IsDead);
        Assert.True(arm.BodyPartMeshCutter.IsCutOff());
        Assert.False(Part(enemy, "Torso").BodyPartMeshCutter.IsCutOff());
    }

    [Fact]
    public void KatanaCutsTheHeadOffOrTheBodyAtTheHips()
    {
        StartLevel();
        BriraroAiController first = Standing(new Vector3(0f, 0f, 20f));
        BriraroAiController second = Standing(new Vector3(3f, 0f, 20f));
        BriraroAiBodyPart head = Part(first, "Head"), hips = Part(second, "Hips"), thigh = Part(second, "LeftThigh");
        head.KatanaAttackReaction(Vector3.forward);
        thigh.KatanaAttackReaction(Vector3.forward);
        Run.Seconds(0.1f);
        Assert.True(first.IsDead && second.IsDead);
        Assert.True(head.BodyPartMeshCutter.IsCutOff());
        Assert.False(Part(first, "Hips").BodyPartMeshCutter.IsCutOff());
        Assert.True(hips.BodyPartMeshCutter.IsCutOff());
        Assert.False(thigh.BodyPartMeshCutter.IsCutOff());
    }

    [Fact]
    public void MeleeStunKillsACivilianAndShatterBreaksOnlyTheHead()
    {
        StartLevel();
        BriraroAiController civilian = Standing(new Vector3(0f, 0f, 20f));
        civilian.civilian = true;
        BriraroAiController enemy = Standing(new Vector3(3f, 0f, 20f));
        BriraroAiController other = Standing(new Vector3(6f, 0f, 20f));
        Part(civilian, "Torso").MeleeeAttackReaction(ShardsChunk.DamageMode.Stun, Vector3.forward);
        Part(enemy, "Torso").MeleeeAttackReaction(ShardsChunk.DamageMode.Shatter, Vector3.forward);
        Part(other, "Head").MeleeeAttackReaction(ShardsChunk.DamageMode.Shatter, Vector3.forward);
        Run.Seconds(0.1f);
        Assert.True(civilian.IsDead);
        Assert.True(enemy.IsDead);
        Assert.False(Part(enemy, "Torso").BodyPartMeshCutter.IsCutOff());
        Assert.True(Part(other, "Head").BodyPartMeshCutter.IsCutOff());
    }

    [Fact]
    public void TakedownStunsWhileTheEnemyHasStunHitpointsThenKills()
    {
        StartLevel();
        BriraroAiController enemy = Standing(new Vector3(0f, 0f, 20f));
        enemy.stunHitpoints = 2;
        Part(enemy, "Torso").TakeDownAttackReaction(Vector3.forward);
        Assert.True(enemy.IsStunned());
        Assert.False(enemy.IsDead);
        Part(enemy, "Torso").TakeDownAttackReaction(Vector3.forward);
        Assert.True(enemy.IsDead);
    }

    [Fact]
    public void ExplosionShattersEveryPart()
    {
        StartLevel();
        BriraroAiController enemy = Standing(new Vector3(0f, 0f, 20f));
        Part(enemy, "LeftShin").ExplodeParent();
        Run.Seconds(0.1f);
        Assert.True(enemy.IsDead);
        Assert.All(enemy.GetComponentsInChildren<BodyPartMeshCutter>(), part => Assert.True(part.IsCutOff()));
    }

    [Fact]
    public void ScriptedShooterFiresAtItsTargetOnlyWhenExecutedTheKneelingGuyHoldsItsFists()
    {
        StartLevel();
        BriraroAiController kneeling = Standing(new Vector3(-3f, 0f, 20f));
        kneeling.gameObject.AddComponent<ChoiceKneelingGuy>();
        Assert.IsType<MeleeBriraroAiWeapon>(kneeling.weapon);
        BriraroAiController enemy = Standing(new Vector3(0f, 0f, 20f));
        ChoiceShootingGuy shooter = enemy.gameObject.AddComponent<ChoiceShootingGuy>();
        shooter.target = new GameObject("Target");
        shooter.target.transform.position = new Vector3(10f, 1.5f, 20f);
        Run.Seconds(0.5f);
        Assert.IsType<GunBriraroAiWeapon>(enemy.weapon);
        Assert.Equal(0f, enemy.weapon.GetWeaponAlertness());
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Bullet>());
        shooter.Execute();
        Run.Seconds(0.1f);
        Bullet bullet = UnityEngine.Object.FindObjectsOfType<Bullet>().Single();
        Assert.True(Vector3.Angle(bullet.GetPreservedVelocity(), Vector3.right) < 15f);
    }

    [Fact]
    public void RagdollAdjusterReshapesTheSuitGuysLimbsByName()
    {
        StartLevel();
        var guy = new GameObject("SuitGuy");
        var leg = new GameObject("Rig:LeftLeg");
        leg.transform.SetParent(guy.transform, false);
        CapsuleCollider shin = leg.AddComponent<CapsuleCollider>();
        Rigidbody legBody = leg.AddComponent<Rigidbody>();
        legBody.isKinematic = true;
        var arm = new GameObject("Rig:LeftArm");
        arm.transform.SetParent(guy.transform, false);
        arm.AddComponent<CapsuleCollider>();
        arm.AddComponent<Rigidbody>().isKinematic = true;
        CharacterJoint shoulder = arm.AddComponent<CharacterJoint>();
        guy.AddComponent<SuitGuyRagdollAdjuster>();
        Run.Seconds(0.1f);
        Assert.Equal(0.06f, shin.radius);
        Assert.Equal(0.3f, shin.height);
        Assert.Equal(6f, legBody.drag);
        Assert.Equal(120f, shoulder.swing2Limit.limit);
    }

    [Fact]
    public void MovingCrusherExplodesTheEnemyItHits()
    {
        StartLevel();
        BriraroAiController enemy = Standing(new Vector3(0f, 0f, 20f));
        var crusher = new GameObject("Crusher");
        crusher.transform.position = new Vector3(-2f, 1.3f, 20f);
        crusher.AddComponent<BoxCollider>().size = new Vector3(0.5f, 2f, 2f);
        Rigidbody body = crusher.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.velocity = Vector3.right * 5f;
        crusher.AddComponent<crashOnCollision>().CrashEnemies = true;
        Run.Seconds(0.5f);
        Assert.True(enemy.IsDead);
        Assert.True(Part(enemy, "Head").BodyPartMeshCutter.IsCutOff());
    }

    [Fact]
    public void ExactCylinderCheckerIsRaisedByItsCentreNotTheBody()
    {
        StartLevel();
        var checker = new GameObject("Checker");
        checker.AddComponent<SphereCollider>().isTrigger = true;
        ExactCyllinderCollisionChecker exact = checker.AddComponent<ExactCyllinderCollisionChecker>();
        exact.centerY = 1f;
        exact.Tags.Add("EnemyBullet");
        GameObject hit = null;
        exact.OnExactCollision += go => hit = go;
        var low = new GameObject("Low");
        low.tag = "EnemyBullet";
        Run.Seconds(0.1f);
        exact.RegisterBullet(low);
        Run.Seconds(0.1f);
        Assert.Null(hit);
        low.transform.position = Vector3.up;
        Run.Seconds(0.1f);
        Assert.Same(low, hit);
    }
}
