/*
 * A Grounded substate that raises the planar speed limit to maxSprintSpeed on entry and hands over
 * to Walking as soon as shift is no longer held.
 */
using UnityEngine;

public class PlayerState_Sprinting : PlayerState
{
    
    public PlayerState_Sprinting(PlayerState_Context context) : base(context)
    {
        name = "Sprinting";
    }

    public override void EnterState()
    {
        Debug.Log("Entering Sprinting");
       context.currentMaxSpeed = context.maxSprintSpeed;
    }

    public override void Update()
    {
        CheckSwitchState();
    }

    public override void ExitState()
    {
    }

    public override void CheckSwitchState()
    {
        if (!context.input.shiftButtonDown)
        {
            SwitchState(context.playerStates.states[PlayerStates.Walking]);
        }
    }

    public override void InitializeSubState()
    {
    }
}
