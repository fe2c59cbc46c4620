/*
 * Keeps a ranged enemy inside its attack band and shoots from a standstill. Zone sends it toward
 * the ideal position when out of range, or halts the agent and goes to Rotate. Move re-runs Zone
 * every half second, so the target tracks the player. After it turns toward the predicted
 * position, the attack starts once and runs until OnAttackEnd returns to Zone.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class ICombat_Stop_And_Shoot : ICombat_BaseMachine, ICombat_State_Machine
{



    protected enum State
    {
         Zone,
         Move,
         Rotate,
         StartAttack,
         Attacking
    }
    protected State state;
    private float ZoneUpdateRate = .5f;
    private float zoneTimer;




    public override void SetPlayer(Transform player)
    {
        base.SetPlayer(player);
        attack.OnAttackEnd -= OnAttackEnd;
        attack.OnAttackEnd += OnAttackEnd;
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
            case State.Move:
                Move();
                break;
            case State.Rotate:
                Rotate();
                break;
            case State.StartAttack:
                attack.StartAttack();
                state = State.Attacking;
                break;
            case State.Attacking:
                attack.Attack();
                break;
        }
    }
    //states
    private void Zone()
    {
        if (!checkIfPlayerIsInRange())
        {
            Vector3 destination = CalculateIdealPosition();
            SetDestination(destination);
            state = State.Move;
        }
        else
        {
            // Zeroing the velocity and clearing the path stop the agent at once, so it can turn in
            // place.
            agent.velocity = Vector3.zero;
            agent.ResetPath();
            state = State.Rotate;
        }
    }

    private void Move()
    {
        zoneTimer += Time.deltaTime;
        if (zoneTimer > ZoneUpdateRate)
        {           
            zoneTimer = 0f;
            // Called from Move, this can switch straight to Rotate when the player comes into
            // range partway along the route.
            Zone();
        }
        
        float zoneBuffer = .1f;
        if (GetSqrDistanceToDestination() < zoneBuffer)
        {
            // Once within about 0.32 units, the transform snaps onto the agent's destination.
            transform.position = agent.destination;
            state = State.Zone;
        }

    }
    private void Rotate()
    {
        if (RotateTowardsPlayerFuturePosition())
        {
            state = State.StartAttack;
        }
    }

    private void OnAttackEnd(object sender, EventArgs e)
    {
        state = State.Zone;
    }

}
