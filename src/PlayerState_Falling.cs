/*
 * A root state for airborne motion without a jump: gravity accumulates into vertical speed, while
 * planar velocity, no longer fed by input, is only clamped and applied.
 */
using UnityEngine;

public class PlayerState_Falling : PlayerState
{
    public PlayerState_Falling(PlayerState_Context context) : base(context)
    {
        name = "Falling";
        isRoot = true;
    }

    public override void EnterState()
    {
        Debug.Log("Entering Falling State");
    }

    public override void Update()
    {
        context.velocity.y += context.gravity * Time.deltaTime; // apply gravity
        context.ClampAndApplyVelocity();
        CheckSwitchState();
    }

    public override void ExitState()
    {
    }

    public override void CheckSwitchState()
    {
        if (context.characterController.isGrounded)
        {
            // Jump-end is raised on every landing, including after walking off a ledge, so its
            // listeners hear a landing whether or not a jump began it.
            context.InvokeJumpEnd();
            SwitchState(context.playerStates.states[PlayerStates.Grounded]);
        }
    }

    public override void InitializeSubState()
    {
    }
}
