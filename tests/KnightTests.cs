/*
 * Tests the knight in the full scene: status and weapon set-up, camera-relative joystick movement,
 * NavigateTo, the tap attack with its clip events, damage, the quarter-view camera and
 * AttackController. The constructor runs one frame after Scene.Load, so each test starts with the
 * scene's components started and the five enemies spawned.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class KnightTests : GameTest
{
    private readonly PlayerController _knight;

    public KnightTests()
    {
        _knight = Scene.Load();
        Frame();
    }

    private Animator Animator => _knight.GetComponent<Animator>();

    [Fact]
    public void KnightTakesStatusEquipsWeaponAndSetsAttackSpeed()
    {
        Assert.Equal(5f, _knight.Status.MoveSpeed);
        Transform weapon = _knight.transform.Find("WeaponSocket").Find("Weapon");
        Assert.NotNull(weapon.GetComponent<Damage_Melee>());
        Assert.Equal(_knight.Status.AtkSpeed, Animator.GetFloat("atk_speed"));
    }

    [Fact]
    public void JoystickWalksOrRunsKnightRelativeToCameraAndLettingGoStops()
    {
        Joystick joystick = Object.FindAnyObjectByType<Joystick>();
        Rigidbody body = _knight.GetComponent<Rigidbody>();
        // 0.3 of the radius is a light push: 2.5 along z is half the MoveSpeed of 5, run stays
        // off, and about 2.4 units are covered in the second.
        Touch(joystick.center + new Vector2(0f, 0.3f) * joystick.radius, true);
        Scene.Run(1f);
        Assert.Equal(2.5f, body.linearVelocity.z, 3);
        Assert.False(Animator.GetBool("run"));
        Assert.InRange(_knight.transform.position.z, 2.3f, 2.5f);

        // The camera offset, (0, 15, -7) by default as the camera test shows, now looks from -x,
        // so pushing up moves the knight along +x; a full push gives 10, twice MoveSpeed, and sets
        // run.
        Engine.Set(Object.FindAnyObjectByType<CameraController>(), "_position", new Vector3(-7f, 15f, 0f));
        Touch(joystick.center + new Vector2(0f, 1f) * joystick.radius, true);
        Scene.Run(1f);
        Assert.Equal(10f, body.linearVelocity.x, 3);
        Assert.True(Animator.GetBool("run"));

        // Letting go stops the body on the next frame.
        Touch(joystick.center, false);
        Frame();
        Assert.Equal(Vector3.zero, body.linearVelocity);
    }

    [Fact]
    public void NavigateToCarriesKnightAndArrivalReturnsControl()
    {
        // The joystick is removed first; the knight covers the 3 units at 5 per second, about 1.5
        // after 0.3 s and arrived by 0.8 s.
        Object.Destroy(Object.FindAnyObjectByType<Joystick>().gameObject);
        Frame();
        NavMeshAgent agent = _knight.GetComponent<NavMeshAgent>();
        _knight.NavigateTo(new Vector3(0f, 0f, 3f));
        Scene.Run(0.3f);
        Assert.True(agent.enabled);
        Assert.InRange(_knight.transform.position.z, 1.4f, 1.6f);

        // On arrival the NavMeshAgent is off and the Rigidbody no longer kinematic, so physics
        // moves the knight again.
        Scene.Run(0.5f);
        Assert.Equal(3f, _knight.transform.position.z, 3);
        Assert.False(agent.enabled);
        Assert.False(_knight.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void TapStartsAttackAndClipEventsHitEachEnemyInReachOnce()
    {
        // Placed so that exactly one of the five enemies is in the weapon's reach.
        _knight.transform.position = new Vector3(0.62f, 0f, 6.5f);
        Touch(TapPoint, true);
        Frame();
        Touch(TapPoint, false);
        Frame();
        Assert.True(Animator.GetBool("attack"));

        _knight.gameObject.SendMessage("EnableCollider");
        // Twelve frames with the collider on still hit that enemy once: one at 20 (30 less 10),
        // four untouched at 30.
        Scene.Run(0.2f);
        _knight.gameObject.SendMessage("Hit");
        _knight.gameObject.SendMessage("DisableCollider");
        _knight.gameObject.SendMessage("EndAttack");
        Assert.False(Animator.GetBool("attack"));
        Assert.False(_knight._isAttack);
        Assert.Equal(new[] { 20f, 30f, 30f, 30f, 30f }, System.Array.ConvertAll(Enemies(), e => e.Status.Hp).OrderBy(hp => hp));
        Assert.Contains("Enemy Hit! Test_Enemy_1", Log.ToString());
    }

    [Fact]
    public void TakeDamageLowersHpThroughStatusAndLogs()
    {
        // 100 Hp less 15 leaves 85.
        _knight.TakeDamage(15f);
        Assert.Equal(85f, _knight.Status.Hp);
        Assert.Contains("남은 체력: 85", Log.ToString());
    }

    [Fact]
    public void CameraKeepsQuarterViewTiltedByFraming()
    {
        CameraController follow = Object.FindAnyObjectByType<CameraController>();
        // The camera keeps the (0, 15, -7) offset from the knight at (3, 0, 4), giving (3, 15,
        // -3), while its forward points 10 degrees below the line to him.
        Engine.Set(follow, "_verticalFraming", 10f);
        _knight.transform.position = new Vector3(3f, 0f, 4f);
        Frame();
        Assert.Equal(new Vector3(3f, 15f, -3f), follow.transform.position);
        Vector3 toKnight = (_knight.transform.position - follow.transform.position).normalized;
        Assert.Equal(10f, Vector3.Angle(follow.transform.forward, toKnight), 2);
        Assert.True(follow.transform.forward.y < toKnight.y);
    }

    [Fact]
    public void AttackControllerEnablesWeaponUnderKnightOrLogsWithoutOne()
    {
        var blade = new GameObject("Blade");
        SphereCollider collider = blade.AddComponent<SphereCollider>();
        collider.enabled = false;
        // As a child of the knight it enables the collider; the 1.2 it logs is only matched as
        // text.
        blade.transform.SetParent(_knight.transform);
        blade.AddComponent<AttackController>().EnableCollider();
        Assert.True(collider.enabled);
        Assert.Contains("1.2", Log.ToString());

        var lone = new GameObject("Lone");
        lone.AddComponent<SphereCollider>();
        // With no PlayerController in any parent, EnableCollider is expected to log an error.
        lone.AddComponent<AttackController>().EnableCollider();
        Assert.Contains("PlayerController not found in parent!", Log.ToString());
    }
}
