/*
 * A Grounded substate that sets the planar speed limit to maxWalkSpeed on entry and hands over to
 * Sprinting while shift is held.
 */
using UnityEngine;

public class PlayerState_Walking : PlayerState
{
    public PlayerState_Walking(PlayerState_Context context) : base(context)
    {
        name = "Walking";
    }

    public override void EnterState()
    {
        Debug.Log("Entering Walking State");
        // The lower limit takes effect at the next clamp, which trims any sprint speed at once.
        context.currentMaxSpeed = context.maxWalkSpeed;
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
        if (context.input.shiftButtonDown)
        {
            SwitchState(context.playerStates.states[PlayerStates.Sprinting]);
        }
    }

    public override void InitializeSubState()
    {
    }
}
