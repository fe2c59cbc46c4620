/*
 * Moves a melee enemy to a spot near the player, turns it and runs its attack. Chase steers every
 * frame to a point idealRange − 1 from the player, in the direction set by attackPosition.
 * RotateAndAttack turns until aligned, and StartAttack fires once. AttackWait then calls
 * attack.Attack each frame until OnAttackEnd sends the enemy back to Chase.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class ICombat_Stop_And_Attack : ICombat_BaseMachine, ICombat_State_Machine
{

    enum AttackPosition
    {
        None,
        Front,
        Back,
        Side,
    }

    [SerializeField]
    private AttackPosition attackPosition;


    enum State
    {
        Chase,
        RotateAndAttack,
        StartAttack,
        AttackWait
    }

    const int LEFT = 0;
    const int RIGHT = 1;

    private int side;

    private State state;



    public override void SetPlayer(Transform player)
    {
        base.SetPlayer(player);
        attack.OnAttackEnd -= OnAttackEnd;
        attack.OnAttackEnd += OnAttackEnd;
        // Integer Random.Range excludes its upper bound, so side is LEFT or RIGHT with equal odds
        // and stays so until the next SetPlayer.
        side = UnityEngine.Random.Range(0,2);
        state = State.Chase;
    }

    public override void Run()
    {      
        switch (state)
        {
            case State.Chase:
                Chase();
                break;            
            case State.RotateAndAttack:
                RotateAndAttack();
                break;
            case State.StartAttack:
                StartAttack();
                break;
            case State.AttackWait:
                attack.Attack();
                break;
        }
        
    }

   
    private Vector3 getPlayerAttackPosition()
    {
        switch (attackPosition)
        {
            case AttackPosition.None:
                // With idealRange 3 the spot is 2 units from the player. None uses the direction
                // Smart_Locations gives for this object's position.
                return player.position + (idealRange - 1) * playerLocations.getPlayerPointingDirection(transform.position);
            case AttackPosition.Front:
                return player.position + (idealRange - 1) * playerLocations.getDirectionFront();
            case AttackPosition.Back :
                return player.position + (idealRange - 1) * playerLocations.getDirectionBack();
            case AttackPosition.Side :
                if (side == LEFT)
                {
                    return player.position + (idealRange - 1) * playerLocations.getDirectionLeft();
                }
                else
                {
                    return player.position + (idealRange - 1) * playerLocations.getDirectionRight();
                }
                
        }
        // This is reached only for an AttackPosition value outside the named members, since every
        // named case returns.
        return player.position;

    }

    private void Chase()
    {
        Vector3 destination = getPlayerAttackPosition();
        SetDestination(destination);
        float errorBuffer = .2f;
        // 0.2 is squared, so arrival counts within about 0.45 units.
        if (GetSqrDistanceToDestination() < errorBuffer)
        {
            state = State.RotateAndAttack;
        }
    }

    

    private void RotateAndAttack()
    {
        // The enemy turns toward the player's current position, not a predicted one.
        if (RotateTowardsPlayer(player.position, agent.angularSpeed) < attackAngleThreshold)
        {
            state = State.StartAttack;
        }
    }
    private void StartAttack()
    {
        attack.StartAttack();
        state = State.AttackWait;
    }

    private void OnAttackEnd(object sender, EventArgs e)
    {
        state = State.Chase;
    }





}
