/*
 * Drives the knight's Animator through an AnimatorManager keyed by the AnimatorParam enum. Start
 * sets the attack parameter to true, and the public Hit method sets it back to false and logs the
 * hit.
 */
using Animation;
using UnityEngine;

public class KnightController : MonoBehaviour
{
    enum MotionState
    {
        Idle,
        Walk,
        Run,
        Attack,
        Hit,
        Jump,
    }
    enum AnimatorParam
    {
        speed,
        atk_speed,
        attack,
        run,
    }

    MotionState currentState = MotionState.Idle;
    AnimatorManager<AnimatorParam> _mAnimator;

    void Start()
    {
        // The manager is built in Start, so calling Hit before Start has run would find _mAnimator
        // still null.
        _mAnimator = new AnimatorManager<AnimatorParam>(GetComponent<Animator>());
        _mAnimator.SetValue(AnimatorParam.attack, true);
    }

    void Update()
    {

    }

    public void Hit()
    {
        _mAnimator.SetValue(AnimatorParam.attack, false);
        Debug.Log("Knight Hit!");
    }

    public void FootR() { }
    public void FootL() { }
}
