using UnityEngine;

public class UIManager : IManager
{
    /// <summary>
    /// With no Joystick in the scene, JoyStick becomes null.
    /// </summary>
    public void Init()
    {
        // 씬의 조이스틱을 입력 매니저에 연결
        Manager.Input.JoyStick = Object.FindAnyObjectByType<Joystick>();
    }
}
