/*
 * Runs a flying enemy through Circle, Approach, StartAttack and Attack, with Run acting on the
 * current state each frame. SetPlayer resets the waypoint index and picks a random circle time.
 * OnAttackEnd from the attack puts the flyer back into Circle on the far side of the ring, with a
 * fresh random time.
 */
using System;
using UnityEngine;

public class ICombat_Base_Flyer : ICombat_BaseMachine, ICombat_State_Machine
{

    //this class uses a wayPoint approach. it circles the player through
    //waypoints around it. After a random time it starts the approach task.
    //only on reaching the player it will attack

    //fields
    private enum State
    {
        Circle,
        Approach,
        StartAttack,
        Attack
    }
    [Header("Circle Settings")]
    [SerializeField]
    private float circleRadius;
    [SerializeField]
    private float circleTimeMax;
    [SerializeField]
    private float circleTimeMin;
    private float timer;
    private float currentCircleTime;
    private int currentPlayerLocationTarget;

    
    private State state;

    public override void SetPlayer(Transform player)
    {
        base.SetPlayer(player);
        // Because the index starts at 0, the first waypoint is attackPositions[1].
        currentPlayerLocationTarget = 0;
        state = State.Circle;
        SetNextCircleWayPoint();
        // Unsubscribed first, so calling SetPlayer again still makes OnAttackEnd fire once.
        attack.OnAttackEnd -= OnAttackEnd;
        attack.OnAttackEnd += OnAttackEnd;
        currentCircleTime = UnityEngine.Random.Range(circleTimeMin, circleTimeMax);
    }

    //interface
    public override void Run()
    {
        switch (state)
        {
            case State.Circle:
                Circle();
                break;
            case State.Approach:
                Approach();
                break;
            case State.StartAttack:
                StartAttack();
                break;
            case State.Attack:
                attack.Attack();
                break;
        }
    }

    //states

    private void SetNextCircleWayPoint()
    {
        currentPlayerLocationTarget++;
        // The modulo wraps the index, which OnAttackEnd may have pushed past the end.
        currentPlayerLocationTarget %= playerLocations.attackPositions.Length;
        // Each waypoint sits circleRadius from the player's current position, along one of the
        // player's attack directions.
        Vector3 nextDestination = player.position + circleRadius * playerLocations.attackPositions[currentPlayerLocationTarget].direction;
        SetDestination(nextDestination);
    }

    private void Circle()
    {
       
        timer += Time.deltaTime;
        // The timer keeps running across waypoints; only OnAttackEnd resets it.
        if(timer > currentCircleTime)
        {
            state = State.Approach;
        }

        float circleErrorBuffer = .1f;
        // 0.1 is a squared distance, so a waypoint counts as reached within about 0.32 units.
        if (GetSqrDistanceToDestination() < circleErrorBuffer)
        {
            SetNextCircleWayPoint();
        }
    }

    private void Approach()
    {
        // The destination follows the player every frame until the flyer is close enough to
        // attack.
        SetDestination(player.position);
        float approachErrorBuffer = .1f;

        if (GetSqrDistanceToDestination() < approachErrorBuffer)
        {
            state = State.StartAttack;
        }
    }

    private void StartAttack()
    {
        attack.StartAttack();
        state = State.Attack;
    }

    private void OnAttackEnd(object sender, EventArgs e)
    {
        
        state = State.Circle;
        // Half the count, plus the one that SetNextCircleWayPoint adds, moves roughly across the
        // ring. With 8 positions and index 2, the index becomes 6 and then 7.
        currentPlayerLocationTarget += playerLocations.attackPositions.Length / 2;
        SetNextCircleWayPoint();

        currentCircleTime = UnityEngine.Random.Range(circleTimeMin, circleTimeMax);
        timer = 0f;
    }

   
}
