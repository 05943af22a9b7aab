using System;
using System.Collections.Generic;
using System.Linq;
using Animation;
using UnityEngine;
using Xunit;
using static Define.InputEvent;

public class CoreTests : GameTest
{
    [Fact]
    public void FirstUseBootsManagersAndDrivesJoystickUntilQuit()
    {
        // The joystick must exist before Manager.Input is first used, since UIManager.Init looks
        // it up in the scene at start-up.
        Joystick joystick = Ui();
        InputManager input = Manager.Input;
        Assert.NotNull(GameObject.Find("@Manager"));
        Assert.NotNull(GameObject.Find("@Pool_Root"));
        Assert.Same(joystick, input.JoyStick);
        Vector2 moved = default;
        input.MoveAction += direction => moved = direction;

        // 50 above the centre of a radius-100 stick reads as 0.5 upward; the press has to begin
        // inside the circle for the stick to take it.
        Touch(joystick.center + new Vector2(0f, 50f), true);
        Frame();
        Assert.Equal(0.5f, moved.y, 3);

        // Quit is expected to drop every MoveAction subscriber and the joystick link.
        Application.Quit();
        Assert.Null(input.MoveAction);
        Assert.Null(input.JoyStick);
    }

    [Fact]
    public void DataLoadsJsonThroughResourcesAndAnswersFromCache()
    {
        var player = Manager.Data.LoadSingle<PlayerDataLoader, Data_Status_Player>("Data/PlayerData");
        Assert.Equal(5f, player.moveSpeed);
        // The same object comes back for the same path, so loaded data is cached by path.
        Assert.Same(player, Manager.Data.LoadSingle<PlayerDataLoader, Data_Status_Player>("Data/PlayerData"));

        var enemies = Manager.Data.LoadToDict<EnemyDataLoader, string, EnemyData>("Data/EnemyData", e => e.name);
        Assert.Equal(Define.EnemyType.Melee, enemies["Test_Enemy_1"].E_Type);
        Assert.Equal(12f, enemies["Test_Enemy_1"].status.expAmount);
        Assert.Same(enemies, Manager.Data.LoadToDict<EnemyDataLoader, string, EnemyData>("Data/EnemyData", e => e.name));

        // A type name matching no EnemyType member falls back to Unknown instead of failing.
        var odd = JsonUtility.FromJson<EnemyDataLoader>("{\"group\":{\"enemies\":[{\"type\":\"Dragon\"}]}}");
        Assert.Equal(Define.EnemyType.Unknown, odd.GetList()[0].E_Type);
    }

    [Fact]
    public void ResourcesLoadOnceCloneUnderPrefabNameAndDestroyLater()
    {
        Assert.Same(Manager.Resource.Load<TextAsset>("Data/PlayerData"), Manager.Resource.Load<TextAsset>("Data/PlayerData"));
        // Clones take the prefab's bare name, so GameObject.Find("Weapon") reaches this one.
        GameObject weapon = Manager.Resource.Instantiate("Prefabs/Equipment/Weapon");
        Assert.Same(weapon, GameObject.Find("Weapon"));

        GameObject cube = Manager.Resource.Instantiate("Prefabs/Objects/ExpCube");
        Assert.Equal("Prefabs/Objects/ExpCube", cube.GetComponent<Poolable>().Path);

        // With a 0.5 s delay the weapon is still alive after 24 frames (0.4 s) and gone after 36
        // (0.6 s).
        Manager.Resource.Destroy(weapon, 0.5f);
        Scene.Run(0.4f);
        Assert.True(weapon != null);
        Scene.Run(0.2f);
        Assert.True(weapon == null);

        Assert.Null(Manager.Resource.Instantiate("Prefabs/Nothing"));
        Assert.Contains("Prefab not found at path: Prefabs/Nothing", Log.ToString());
    }

    [Fact]
    public void PoolGrowsByFiveAndReusesPushedObjects()
    {
        Transform parent = new GameObject("Parent").transform;
        GameObject first = Manager.Pool.Pop("Prefabs/Objects/ExpCube", parent);
        Assert.Same(parent, first.transform.parent);
        Manager.Pool.Pop("Prefabs/Objects/ExpCube");
        Transform root = GameObject.Find("ExpCube_Root").transform;
        Assert.Equal(4, root.Cast<Transform>().Count());

        // Push deactivates the object and returns it under the root; the next Pop is expected to
        // hand back that same object.
        Manager.Pool.Push(first);
        Assert.False(first.activeSelf);
        Assert.Same(root, first.transform.parent);
        Assert.Same(first, Manager.Pool.Pop("Prefabs/Objects/ExpCube"));

        Manager.Pool.Clear();
        Frame();
        Assert.True(root == null);
    }

    [Fact]
    public void PushingUnpooledObjectWarnsAndDestroysIt()
    {
        var stray = new GameObject("Stray");
        // An object without Poolable has no pool to go back to, so Push logs a warning and
        // destroys it.
        Manager.Pool.Push(stray);
        Frame();
        Assert.Contains("Push failed!", Log.ToString());
        Assert.True(stray == null);
    }

    [Fact]
    public void TapAwayFromUiGivesDownPressClick()
    {
        Ui();
        var events = new List<Define.InputEvent>();
        Vector2 point = default;
        Manager.Input.InputAction += events.Add;
        Manager.Input.PointAction += p => point = p;

        // TapPoint lies far outside the joystick circle at (150, 150), radius 100, so the pointer
        // is not over UI and the press counts as game input.
        Touch(TapPoint, true);
        Scene.Run(2 * Scene.Frame);
        Touch(TapPoint, false);
        Frame();
        // Two held frames then a release frame, a short press, yield Down, two Press and a closing
        // Click; the reported point is the tap's.
        Assert.Equal(new[] { Down, Press, Press, Click }, events);
        Assert.Equal(TapPoint.x, point.x);
    }

    [Fact]
    public void LongPressEndsInUpAndPressOnJoystickGivesNoEvent()
    {
        Joystick joystick = Ui();
        var events = new List<Define.InputEvent>();
        Manager.Input.InputAction += events.Add;

        Touch(TapPoint, true);
        // Thirty held frames are long enough that release is expected to give Up and no Click.
        Scene.Run(0.5f);
        Touch(TapPoint, false);
        Frame();
        Assert.Equal(Up, events.Last());
        Assert.DoesNotContain(Click, events);

        events.Clear();
        Touch(joystick.center, true);
        Scene.Run(0.1f);
        Touch(joystick.center, false);
        Frame();
        Assert.Empty(events);
    }

    /// <summary>
    /// Member names are the animator parameter names the manager looks up.
    /// </summary>
    public enum Param { speed, count, attack, jump }

    private static Animator AnimatorWith(params (string name, AnimatorControllerParameterType type)[] parameters)
    {
        Animator animator = new GameObject("Animated").AddComponent<Animator>();
        animator.parameters = parameters.Select(p => new AnimatorControllerParameter { name = p.name, type = p.type }).ToArray();
        return animator;
    }

    [Fact]
    public void AnimatorManagerSetsEachTypeOnlyWhenValueChanges()
    {
        Animator animator = AnimatorWith(("speed", AnimatorControllerParameterType.Float), ("count", AnimatorControllerParameterType.Int),
            ("attack", AnimatorControllerParameterType.Bool), ("jump", AnimatorControllerParameterType.Trigger));
        var manager = new AnimatorManager<Param>(animator);
        // An int given for a Float parameter lands as 2f; the Trigger jump shows through GetBool.
        manager.SetValue(Param.speed, 2);
        manager.SetValue(Param.count, 3);
        manager.SetValue(Param.attack, true);
        manager.SetValue(Param.jump, true);
        Assert.Equal(2f, animator.GetFloat("speed"));
        Assert.Equal(3, animator.GetInteger("count"));
        Assert.True(animator.GetBool("attack"));
        Assert.True(animator.GetBool("jump"));

        // Writes happen only when the cached value differs: the animator is set to 9 behind the
        // manager's back, so writing 2 again changes nothing, and GetValue still answers 2 from
        // the cache.
        animator.SetFloat("speed", 9f);
        manager.SetValue(Param.speed, 2f);
        Assert.Equal(9f, animator.GetFloat("speed"));
        Assert.Equal(2f, manager.GetValue(Param.speed));
        Assert.Throws<InvalidOperationException>(() => manager.GetValue(Param.jump));
    }

    [Fact]
    public void AnimatorManagerRejectsMissingKeyAndNullAnimator()
    {
        var manager = new AnimatorManager<Param>(AnimatorWith(("speed", AnimatorControllerParameterType.Float)));
        // A key with no matching parameter throws KeyNotFoundException; a null animator fails only
        // when a value is set, with InvalidOperationException.
        Assert.Throws<KeyNotFoundException>(() => manager.SetValue(Param.count, 1));
        Assert.Throws<InvalidOperationException>(() => new AnimatorManager<Param>(null).SetValue(Param.speed, 1f));
    }

    [Fact]
    public void KnightDemoAttacksOnStartAndHitClearsIt()
    {
        Animator animator = AnimatorWith(("attack", AnimatorControllerParameterType.Bool));
        animator.gameObject.AddComponent<KnightController>();
        // One frame runs the demo's start-up, expected to set attack; the Hit animation message
        // clears it.
        Frame();
        Assert.True(animator.GetBool("attack"));

        animator.gameObject.SendMessage("Hit");
        Assert.False(animator.GetBool("attack"));
    }
}
