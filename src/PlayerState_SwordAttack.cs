/*
 * A state whose every hook is empty, so while it is current it neither moves the player nor
 * switches away on its own.
 */
using UnityEngine;

public class PlayerState_SwordAttack : PlayerState
{
    public PlayerState_SwordAttack(PlayerState_Context context) : base(context)
    {
    }

    public override void EnterState()
    {
      
    }

    public override void Update()
    {
        
    }

    public override void ExitState()
    {
       
    }

    public override void CheckSwitchState()
    {
     
    }

    public override void InitializeSubState()
    {
     
    }
}
