/*
 * Lets a ranged enemy keep moving to its ideal position while it aims and fires. While the player
 * is in range, the agent's own turning is off, so this script can face the predicted position
 * using the saved speed. An attack starts once aligned, and the attacking flag blocks another
 * until OnAttackEnd clears it. StartAttack returns to Zone in the same call, so movement never
 * pauses.
 */
using System;
using UnityEngine;
using UnityEngine.AI;



public class ICombat_Strafe_And_Shoot : ICombat_BaseMachine
{

    private enum State
    {
        Zone,
        StartAttack
    }


    private bool attacking;
    private float agentAngularSpeed;
    private State state;

    public override void SetPlayer(Transform player)
    {
        base.SetPlayer(player);
        attack.OnAttackEnd -= OnAttackEnd;
        attack.OnAttackEnd += OnAttackEnd;
        // Taken once: a later SetPlayer may find the agent's turning still off.
        if (agentAngularSpeed == 0) agentAngularSpeed = agent.angularSpeed;
        agent.angularSpeed = 0;
        state = State.Zone;
    }


    //interface
    public override void Run()
    {
        base.Run();
        switch (state)
        {
            case State.Zone:
                Zone();
                break;
            case State.StartAttack:
                StartAttack();
                break;

        }
    }
    //states
    private void Zone()
    {
        bool isPlayerInRange = checkIfPlayerIsInRange();
        Vector3 destination = CalculateIdealPosition();
        SetDestination(destination);

        if (isPlayerInRange)
        {            
            Rotate();
        }
        else
        {
            // Out of range, the agent steers normally and turns to face its path.
            agent.angularSpeed = agentAngularSpeed;
        }

    }
    private void Rotate()
    {
        agent.angularSpeed = 0;
        Vector3 rotateTo = playerLocations.GetFuturePosition(distanceToPlayer);
        
        // The saved speed is used because the agent's own angularSpeed is 0 here.
        if(RotateTowardsPlayer(rotateTo, agentAngularSpeed) < attackAngleThreshold && attacking == false)
        {
            state = State.StartAttack;
        }
    }

    private void StartAttack()
    {
        attack.StartAttack();
        attacking = true;
        state = State.Zone;
    }

    private void OnAttackEnd(object sender, EventArgs e)
    {
        attacking = false;
    }





}
