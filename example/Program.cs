// The start: the host's part in the engine stand-in. Lays out the scene that Unity would load, runs frames of
// 1/60 s, drives the pointer as a finger would and plays the attack clip's events; reads commands from stdin.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using Object = UnityEngine.Object;

public static class Scene
{
    public const float Frame = 1f / 60f;

    // @Object, an EventSystem, the Joystick, the main camera following the knight, the knight, a SpawnController.
    public static PlayerController Load()
    {
        new GameObject("@Object");
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("Joystick").AddComponent<Joystick>();
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        CameraController follow = camera.AddComponent<CameraController>();
        GameObject knight = Manager.Resource.Instantiate("Prefabs/Player");
        Engine.Set(follow, "_player", knight);
        SpawnController spawner = new GameObject("SpawnController").AddComponent<SpawnController>();
        spawner.EnemyPrefabPath = "Prefabs/Enemy";
        spawner.EnemyDataPath = "Data/EnemyData";
        return knight.GetComponent<PlayerController>();
    }

    public static void Run(float seconds)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds / Frame); i++) Engine.Tick(Frame);
    }
}

public static class Program
{
    const string Usage = "usage: move X Y SECONDS (X, Y in -1..1) | tap | wait SECONDS | quit";
    static readonly Vector2 TapPoint = new Vector2(540f, 960f);

    public static void Main()
    {
        PlayerController knight = Scene.Load();
        Joystick joystick = Object.FindAnyObjectByType<Joystick>();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine(Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries), knight, joystick) ? State(knight) : Usage);
        }
        Application.Quit();
        Console.WriteLine(State(knight));
    }

    static bool Run(string[] words, PlayerController knight, Joystick joystick)
    {
        float x = 0f, y = 0f, seconds = 0f;
        string command = words.FirstOrDefault();
        bool valid = command == "tap" && words.Length == 1
            || command == "wait" && words.Length == 2 && Number(words[1], out seconds) && seconds >= 0f
            || command == "move" && words.Length == 4 && Number(words[1], out x) && Number(words[2], out y) && Number(words[3], out seconds)
                && Math.Abs(x) <= 1f && Math.Abs(y) <= 1f && seconds >= 0f;
        if (!valid) return false;

        if (command == "wait")
        {
            Scene.Run(seconds);
        }
        else if (command == "move")
        {
            // The finger lands on the joystick, then drags to (X, Y).
            Pointer.current.position = joystick.center;
            Pointer.current.press = true;
            Engine.Tick(Scene.Frame);
            Press(joystick.center + new Vector2(x, y) * joystick.radius, seconds);
        }
        else
        {
            Press(TapPoint, 2 * Scene.Frame);
            if (knight._isAttack)
            {
                // The attack clip's events, a few frames apart, as the animation would call them.
                foreach (string animationEvent in new[] { "EnableCollider", "Hit", "DisableCollider", "EndAttack" })
                {
                    knight.gameObject.SendMessage(animationEvent);
                    Scene.Run(6 * Scene.Frame);
                }
            }
        }
        return true;
    }

    // A finger on the screen at point for that long, then let go.
    static void Press(Vector2 point, float seconds)
    {
        Pointer.current.position = point;
        Pointer.current.press = true;
        Scene.Run(seconds);
        Pointer.current.press = false;
        Engine.Tick(Scene.Frame);
    }

    static bool Number(string word, out float value) =>
        float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value) && float.IsFinite(value);

    static string State(PlayerController knight)
    {
        Status_Player status = knight.Status;
        var enemies = Object.FindObjectsByType<EnemyController>(FindObjectsSortMode.None)
            .Select(e => $"{e.name} hp {e.Status.Hp} stage {(int)e.GetComponent<DetectionSystem>().DStage}");
        int cubes = Object.FindObjectsByType<ExpCubeComponent>(FindObjectsSortMode.None).Length;
        return $"t={Time.time:F2} knight {knight.transform.position} hp {status.Hp} level {status.Level} exp {status.Exp}/{status.MaxExp}"
            + $" | enemies: {string.Join(", ", enemies)} | cubes {cubes}";
    }
}
