/*
 * Polls input once per frame through OnUpdate, which needs Init to have created the input actions
 * first. Joystick axes go to MoveAction and the pointer position goes to PointAction. Touch state
 * becomes Down, Press, Click or Up on InputAction, with _pressed and _pressedTime remembering a
 * press across frames.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class InputManager : IManager
{
    public Action<Define.InputEvent> InputAction = null;

    public Action<Vector2> PointAction = null;
    public Action<Vector2> MoveAction = null;
    public Joystick JoyStick { get; set; }

    private InputActions _action;
    private bool _pressed = false;
    private float _pressedTime = 0f;

    public void Init()
    {
        _action = new InputActions();
        _action.UI.Enable();
    }

    public void OnUpdate()
    {
        JoystickInput();
        AnyInput();
    }
    private void JoystickInput()
    {
        if (JoyStick == null) return;

        Vector2 moveDirection = new Vector2(JoyStick.Horizontal, JoyStick.Vertical);

        MoveAction?.Invoke(moveDirection);
    }

    private void AnyInput()
    {
        PointAction?.Invoke(_action.UI.Point.ReadValue<Vector2>());
        if (InputAction != null)
        {
            // A pointer over a UI element ends any ongoing press as if it were released, so a
            // gesture never continues onto UI.
            if (EventSystem.current.IsPointerOverGameObject())
            {
                if (_pressed)
                {
                    InputAction.Invoke((Time.time - _pressedTime < 0.2f) ?
                        Define.InputEvent.Click : Define.InputEvent.Up);
                }

                _pressed = false;
                _pressedTime = 0f;
            }
            else
            {
                if (_action.UI.Touch.IsPressed())
                {
                    // Down fires only on the first pressed frame, while Press fires on every frame
                    // the touch is held.
                    if (!_pressed)
                    {
                        InputAction.Invoke(Define.InputEvent.Down);
                        _pressedTime = Time.time;
                    }
                    InputAction.Invoke(Define.InputEvent.Press);

                    _pressed = true;
                }

                else
                {
                    if (_pressed)
                    {
                        // A press shorter than 0.2 seconds is a click: pressed at 1.00 and
                        // released at 1.15 gives Click, but released at 1.30 gives Up.
                        if (Time.time - _pressedTime < 0.2f)
                            InputAction.Invoke(Define.InputEvent.Click);
                        else
                            InputAction.Invoke(Define.InputEvent.Up);
                    }

                    _pressed = false;
                    _pressedTime = 0f;
                }
            }
        } 
    }

    public void Clear()
    {
        _action.Dispose();

        // 이벤트 구독 해제 추가
        InputAction = null;
        PointAction = null;
        MoveAction = null;

        JoyStick = null;
    }
}
