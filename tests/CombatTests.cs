using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static DetectionSystem.DetectionStage;

public class CombatTests : GameTest
{
    private class Dummy : MonoBehaviour, IDamageable
    {
        public float Taken;
        public void TakeDamage(float damage) => Taken += damage;
    }

    private static T Target<T>(string layer, Vector3 position) where T : Component =>
        Body(layer, position).gameObject.AddComponent<T>();

    [Fact]
    public void DamageHitsWhileActiveOnItsLayersOnlyDamageablesOncePerActivation()
    {
        Damage blade = Manager.Resource.Instantiate("Prefabs/Equipment/Weapon").GetComponent<Damage>();
        Dummy enemy = Target<Dummy>("Enemy", new Vector3(0f, 0f, 1f));
        Dummy player = Target<Dummy>("Player", new Vector3(0f, 0f, -1f));
        // An Enemy-layer body as near the origin as the enemy dummy but with no IDamageable, so it
        // must not count as a hit; the single OnHit entry checks this.
        Body("Enemy", new Vector3(1f, 0f, 0f));
        var hits = new List<Collider>();
        blade.OnHit += (target, collider) => hits.Add(collider);

        // Turning the collider on directly, without SetTriggerActive, is expected to deal nothing.
        blade.GetComponent<Collider>().enabled = true;
        Frame();
        Assert.Equal(0f, enemy.Taken);

        // Off then on arms one activation; moving the enemy out to z 5 and back while it stays
        // armed must not hit again, so the total is one 10-point hit.
        blade.SetTriggerActive(false);
        Frame();
        blade.SetTriggerActive(true);
        Frame();
        enemy.transform.position = new Vector3(0f, 0f, 5f);
        Frame();
        enemy.transform.position = new Vector3(0f, 0f, 1f);
        Frame();
        Assert.Equal(10f, enemy.Taken);
        Assert.Equal(0f, player.Taken);
        Assert.Single(hits);

        // A fresh SetTriggerActive(true) after the enemy has left opens a new activation, so
        // re-entry lands a second hit: 10 + 10 = 20.
        enemy.transform.position = new Vector3(0f, 0f, 5f);
        Frame();
        blade.SetTriggerActive(true);
        enemy.transform.position = new Vector3(0f, 0f, 1f);
        Frame();
        Assert.Equal(20f, enemy.Taken);
    }

    [Fact]
    public void SpawnerPlacesFiveEnemiesOnCircleEachWithOwnStatusAndData()
    {
        Scene.Load();
        Frame();
        EnemyController[] enemies = Enemies();
        Assert.Equal(5, enemies.Length);
        Assert.All(enemies, e =>
        {
            Assert.Equal("Test_Enemy_1", e.name);
            Assert.Equal(2f, Vector3.Distance(e.transform.position, new Vector3(0f, 0f, 10f)), 3);
            Assert.Equal(Define.EnemyType.Melee, e.Type);
        });

        // Each enemy owns its Status: 10 damage takes this one from 30 to 20, its neighbour stays
        // at 30, and the log line shows the remaining 20.
        enemies[0].TakeDamage(10f);
        Assert.Equal(20f, enemies[0].Status.Hp);
        Assert.Equal(30f, enemies[1].Status.Hp);
        Assert.Contains("남은 체력: 20", Log.ToString());
    }

    [Fact]
    public void SpawnerRejectsUnknownKeyAndDespawnsAll()
    {
        Scene.Load();
        Frame();
        SpawnController spawner = Object.FindAnyObjectByType<SpawnController>();
        Assert.Null(spawner.SpawnFromProtoType("Nobody", Vector3.zero));
        Assert.Contains("SpawnFromProtoType Failed! : Nobody", Log.ToString());

        spawner.DespawnAll();
        Frame();
        Assert.Empty(Enemies());
    }

    [Fact]
    public void SpawnerWithoutPathsThrowsAndHostLogsIt()
    {
        // Neither EnemyPrefabPath nor EnemyDataPath is set; the ArgumentNullException raised
        // during the frame is expected in the log rather than escaping Frame.
        new GameObject("Spawner").AddComponent<SpawnController>();
        Frame();
        Assert.Contains("ArgumentNullException", Log.ToString());
    }

    [Fact]
    public void EnemyBodyTouchingKnightHitsHim()
    {
        PlayerController knight = Scene.Load();
        Frame();
        // (2, 0, 9) is √5 ≈ 2.236 from (0, 0, 10), about 0.24 inside the ring of radius 2, so
        // within 0.1 s an enemy body is expected to touch him.
        knight.transform.position = new Vector3(2f, 0f, 9f);
        Scene.Run(0.1f);
        Assert.Contains("Player Hit! Player", Log.ToString());
        Assert.Contains("적에게 피격!", Log.ToString());
    }

    [Fact]
    public void SlainEnemyBurstsIntoCubesUnderObjectAndIsDestroyed()
    {
        Scene.Load();
        Frame();
        EnemyController enemy = Enemies().OrderByDescending(e => e.transform.position.x).First();
        enemy.TakeDamage(30f);
        Frame();
        ExpCubeComponent[] cubes = Object.FindObjectsByType<ExpCubeComponent>(FindObjectsSortMode.None);
        // The data's expAmount of 12 is expected to split into cubes of 5, 5 and 2, all parented
        // under @Object.
        Assert.Equal(new[] { 2f, 5f, 5f }, cubes.Select(c => c.ExpAmount).OrderBy(exp => exp));
        Assert.All(cubes, c => Assert.Equal("@Object", c.transform.parent.name));

        Scene.Run(0.2f);
        Assert.True(enemy == null);
    }

    [Fact]
    public void MagnetPullsCubeAndExpLevelsKnightUpTwice()
    {
        PlayerController knight = Scene.Load();
        Frame();
        var levels = new List<int>();
        knight.OnExpChanged += (level, exp, maxExp) => levels.Add(level);
        GameObject cube = Manager.Resource.Instantiate("Prefabs/Objects/ExpCube", GameObject.Find("@Object").transform);
        cube.GetComponent<ExpCubeComponent>().SetExpAmount(25f);
        cube.transform.position = new Vector3(4f, 0f, 0f);

        // Within a second the cube is pulled in and collected: 25 exp lifts the knight two levels
        // to 3 with 5 left, yet OnExpChanged fires once, carrying level 3.
        Scene.Run(1f);
        Assert.True(cube == null);
        Assert.Equal(3, knight.Status.Level);
        Assert.Equal(5f, knight.Status.Exp);
        Assert.Equal(new[] { 3 }, levels);
    }

    private static DetectionSystem Eye()
    {
        var go = new GameObject("Eye");
        // The object stays inactive while the component is added and its private layers written,
        // so it first comes alive at SetActive(true) with Player targets and Wall obstacles in
        // place.
        go.SetActive(false);
        DetectionSystem eye = go.AddComponent<DetectionSystem>();
        Engine.Set(eye, "_targetLayers", (LayerMask)LayerMask.GetMask("Player"));
        Engine.Set(eye, "_obstacleLayers", (LayerMask)LayerMask.GetMask("Wall"));
        go.SetActive(true);
        return eye;
    }

    [Fact]
    public void DetectionStagesRiseWhileSeenAndFallWhileUnseen()
    {
        Transform target = Body("Player", new Vector3(0f, 0f, 10f));
        DetectionSystem eye = Eye();
        var stages = new List<DetectionSystem.DetectionStage>();
        eye.OnDetectionStageChanged += stages.Add;
        void At(float seconds, DetectionSystem.DetectionStage stage)
        {
            Scene.Run(seconds);
            Assert.Equal(stage, eye.DStage);
        }

        // Seen without a break: Stage1 arrives between 0.45 s and 0.55 s, Stage3 between 1.45 s
        // and 1.55 s; the event list also holds Stage2, so both changes fall within that last 0.1
        // s.
        At(0.45f, Stage0);
        At(0.1f, Stage1);
        At(0.9f, Stage1);
        At(0.1f, Stage3);

        // Behind the eye, Stage3 holds about 3 s (still at 2.9, gone by 3.1), then Stage2 holds
        // about 5 s more before Stage1.
        target.position = new Vector3(0f, 0f, -10f);
        At(2.9f, Stage3);
        At(0.2f, Stage2);
        At(4.8f, Stage2);
        At(0.2f, Stage1);
        At(2f, Stage1);
        // A 0.2 s sighting is too short to raise Stage1; Stage0 then comes between 2.9 s and 3.1 s
        // of renewed absence.
        target.position = new Vector3(0f, 0f, 10f);
        At(0.2f, Stage1);
        target.position = new Vector3(0f, 0f, -10f);
        At(2.9f, Stage1);
        At(0.2f, Stage0);
        Assert.Equal(new[] { Stage1, Stage2, Stage3, Stage2, Stage1, Stage0 }, stages);
    }

    [Fact]
    public void DetectionTakesClosestTargetAndObstacleHidesIt()
    {
        Body("Player", new Vector3(0f, 0f, 12f));
        Transform near = Body("Player", new Vector3(0f, 0f, 8f));
        DetectionSystem eye = Eye();
        Assert.Same(near, eye.TargetCharacter);

        // A Wall body at z 4 blocks the line to both targets; a second in plain sight would have
        // reached Stage1, so Stage0 shows the target stayed hidden.
        Body("Wall", new Vector3(0f, 0.5f, 4f));
        Scene.Run(1f);
        Assert.False(eye.IsTargetInSight);
        Assert.Equal(Stage0, eye.DStage);
    }
}
