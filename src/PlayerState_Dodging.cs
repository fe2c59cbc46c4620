/*
 * A timed root state that carries the player along its last planar direction at dodgeSpeed and
 * raises the dodge start and end events. After dodgeDuration it hands over to Grounded or Falling,
 * depending on ground contact.
 */
using UnityEngine;

public class PlayerState_Dodging : PlayerState
{
    float timer;
    Vector3 dodgeVelocity;
    public PlayerState_Dodging(PlayerState_Context context) : base(context)
    {
        name = "Dodging";
        isRoot = true;
    }

    public override void EnterState()
    {
        Debug.Log("Entering Dodging State");
        context.InvokeDodge();
        timer = 0;
        // Dodges along the last stored velocity, turned from the player's local axes into world
        // space; with zero velocity the dodge has no planar motion.
        dodgeVelocity = context.transform.TransformDirection(context.velocity.normalized) * context.dodgeSpeed;
        // Vertical speed is a constant equal to gravity, -32 with the default jump settings,
        // rather than accumulating; this keeps the controller pushed down for the isGrounded check
        // at the end.
        dodgeVelocity.y = context.gravity;
    }

    public override void Update()
    {
        // Moves through ApplyVelocity, so context.velocity keeps its pre-dodge value for the state
        // that follows.
        context.ApplyVelocity(dodgeVelocity);
        CheckSwitchState();
    }

    public override void ExitState()
    {
        context.InvokeDodgeEnd();
    }

    public override void CheckSwitchState()
    {
        timer += Time.deltaTime;
        if (timer > context.dodgeDuration)
        {
            if (context.characterController.isGrounded)
            {
                SwitchState(context.playerStates.states[PlayerStates.Grounded]);
                return;
            }
            SwitchState(context.playerStates.states[PlayerStates.Falling]);
        }
    }

    public override void InitializeSubState()
    {
    }
}
