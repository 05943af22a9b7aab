using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using Xunit;

// The engine stand-in is one scene for the whole process: tests run one at a time, each on an empty scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    /// <summary>
    /// The same point Program taps, well away from the joystick circle.
    /// </summary>
    protected static readonly Vector2 TapPoint = new Vector2(540f, 960f);
    protected readonly StringWriter Log = new StringWriter();
    private readonly TextWriter _console = Console.Out;

    protected GameTest()
    {
        Engine.Reset();
        // Redirected after the reset, so Log gets only what the test itself prints.
        Console.SetOut(Log);
    }

    public void Dispose() => Console.SetOut(_console);

    protected static void Frame() => Engine.Tick(Scene.Frame);

    protected static void Touch(Vector2 point, bool press)
    {
        Pointer.current.position = point;
        Pointer.current.press = press;
    }

    protected static Joystick Ui()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        return new GameObject("Joystick").AddComponent<Joystick>();
    }

    protected static EnemyController[] Enemies() => UnityEngine.Object.FindObjectsByType<EnemyController>(FindObjectsSortMode.None);

    // A sphere of radius 0.75 on the layer.
    protected static Transform Body(string layer, Vector3 position)
    {
        var go = new GameObject(layer) { layer = LayerMask.NameToLayer(layer) };
        go.AddComponent<SphereCollider>().radius = 0.75f;
        go.transform.position = position;
        return go.transform;
    }
}
