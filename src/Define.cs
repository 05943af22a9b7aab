/// <summary>
/// Nested enums for pointer input events, camera modes and enemy types.
/// </summary>
public class Define
{
    public enum InputEvent
    {
        Click,
        Down,
        Up,
        Press,
    }

    public enum CameraMode
    {
        QuarterView,
    }

    public enum EnemyType
    {
        Unknown,
        Melee,
    }
}
