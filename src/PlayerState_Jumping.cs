/*
 * A root state that launches the player on entry with the precomputed jump speed and raises the
 * jump event. It then applies gravity each frame until the controller touches ground, when it
 * raises jump-end and hands over to Grounded. Planar velocity carries over and is not steered by
 * input while airborne.
 */
using UnityEngine;

public class PlayerState_Jumping : PlayerState
{
    bool isJumping;
    public PlayerState_Jumping(PlayerState_Context context) : base(context)
    {
        name = "Jumping";
        isRoot = true;
    }

    public override void EnterState()
    {
        Debug.Log("Entering Jumping State");
        Jump();
    }

    public override void Update()
    {
        HandleGravity();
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
            context.InvokeJumpEnd();
            SwitchState(context.playerStates.states[PlayerStates.Grounded]);
        }
    }

    public override void InitializeSubState()
    {
    }

    void Jump()
    {
        context.velocity.y = context.initialJumpeVelocity;
        isJumping = true;
        context.InvokeJump();
    }

    void HandleGravity()
    {
        float modifier = 1f;
        // Gravity is multiplied while falling or once space is released, which shortens the hop:
        // with gravity -32, multiplier 2 and 0.02 s frames, speed drops by 1.28 per frame instead
        // of 0.64.
        if (context.velocity.y < 0 || !context.input.isSpacebarDown)
        {
            modifier = context.fallMultiplier;
        }

        context.velocity.y += context.gravity * modifier * Time.deltaTime; // apply gravity
    }
}
