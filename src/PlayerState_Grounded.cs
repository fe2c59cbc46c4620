/*
 * The root state for standing on the ground: each frame it pins vertical speed, runs strafing
 * movement and camera look through the context, moves the controller and checks for lost ground.
 * Jump and dodge requests arrive as input events that are subscribed in EnterState and removed in
 * ExitState, so they switch state only while this state is active. A Walking or Sprinting substate
 * sets the speed limit.
 */
using System;
using UnityEngine;

public class PlayerState_Grounded : PlayerState
{
    public PlayerState_Grounded(PlayerState_Context context) : base(context)
    {
        name = "Grounded";
        isRoot = true;
    }

    public override void EnterState()
    {
        Debug.Log("Entering Grounded State");
        context.input.OnSpacebarDown += OnJumpButtonPressed;
        context.input.OnRightClickDown += OnDodgeButtonPressed;
        InitializeSubState();
    }

    public override void Update()
    {
        // A small negative speed keeps the controller pressed into the floor so isGrounded stays
        // true from frame to frame.
        context.velocity.y = context.gravityGrounded;
        context.MovementMode_Strafing();
        context.ClampAndApplyVelocity();
        CheckSwitchState();
    }


    public override void ExitState()
    {
        context.input.OnSpacebarDown -= OnJumpButtonPressed;
        context.input.OnRightClickDown -= OnDodgeButtonPressed;
    }

    public override void CheckSwitchState()
    {
        // Walking off a ledge leaves the ground, so the character falls.
        if (!context.characterController.isGrounded)
        {
            SwitchState(context.playerStates.states[PlayerStates.Falling]);
        }
    }

    public override void InitializeSubState()
    {
        // Shift is read once at entry, and later changes are left to the substates. EnterState is
        // called here so the chosen substate sets currentMaxSpeed before the first Update.
        if (context.input.shiftButtonDown)
        {
            SetSubstate(context.playerStates.states[PlayerStates.Sprinting]);
        }
        else
        {
            SetSubstate(context.playerStates.states[PlayerStates.Walking]);
        }
        currentSubState.EnterState();
    }

    void OnJumpButtonPressed(object sender, EventArgs e)
    {
        SwitchState(context.playerStates.states[PlayerStates.Jumping]);
    }

    void OnDodgeButtonPressed(object sender, EventArgs e)
    {
        SwitchState(context.playerStates.states[PlayerStates.Dodging]);
    }
}
