/*
 * Drives a burrowing enemy in a loop. It sinks hidingDepth below its surface, turns underground
 * until it faces the player's predicted position within range, then rises while still turning and
 * fires. When the attack ends it re-enables its NavMeshAgent and runs hidingRange in a random
 * direction. On arrival it records that spot as the new surface and burrows again. The agent stays
 * disabled during vertical movement, and OnStartDig and OnDigOut mark going down and starting up.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class ICombat_Hide_And_Shoot : ICombat_BaseMachine, ICombat_State_Machine
{



    enum State
    {
        Hide,
        Rotate,
        DigOut,
        Attacking,
        Run
    }
    private State state;

    [Header("Hide Settings")]
    [SerializeField]
    private float hidingRange;
    public float hidingDepth;
    public float burrowSpeed;
    public float unBurrowSpeed;
    private float targetDepth;
    private float surfaceDepth;



    private HealthBar healthBar;

    public event EventHandler OnStartDig;

    public event EventHandler OnDigOut;

    public override void SetPlayer(Transform player)
    {
        base.SetPlayer(player);
        attack.OnAttackEnd -= OnAttackEnd;
        attack.OnAttackEnd += OnAttackEnd;
        state = State.Hide;
        OnStartDig?.Invoke(this, EventArgs.Empty);
        // With the agent off it is already in the ground, so the surface taken before stands.
        if (agent.enabled)
        {
            surfaceDepth = transform.position.y;
            // With the surface at y 0 and hidingDepth 2, the target depth is -2.
            targetDepth = transform.position.y - hidingDepth;
        }
        agent.enabled = false;
        // The true argument also finds a health bar that is currently inactive.
        healthBar = GetComponentInChildren<HealthBar>(true);
    }

    //interface
    public override void Run()
    {

        // This refreshes distanceToPlayer, which the range check and the predictions in Rotate and
        // Digout read.
        base.Run();
        switch (state)
        {
            case State.Hide:
                Hide();
                break;
            case State.Rotate:
                Rotate();
                break;
            case State.DigOut:
                Digout();
                break;
            case State.Attacking:
                attack.Attack();
                break;
            case State.Run:
                Move();
                break;
        }
    }
    //states

    private void Hide()
    {
        
        transform.position += Vector3.down * Time.deltaTime * burrowSpeed;
        // Snapping to targetDepth removes the overshoot of the last step.
        if(transform.position.y < targetDepth)
        {
            transform.position = new Vector3(transform.position.x, targetDepth, transform.position.z);
            if (healthBar != null)
            {
                // The health bar stays hidden while underground and is shown again on reaching the
                // surface.
                healthBar.gameObject.SetActive(false);
            }
            state = State.Rotate;
        }      
        
    }

    private void Rotate()
    {
        if (RotateTowardsPlayerFuturePosition() && checkIfPlayerIsInRange())
        {
            state = State.DigOut;
            OnDigOut?.Invoke(this, EventArgs.Empty);
        }
        
    }

    private void Digout()
    {
        // Keeps turning while it rises.
        RotateTowardsPlayerFuturePosition();
        transform.position += Vector3.up * Time.deltaTime * unBurrowSpeed;
        if (transform.position.y > surfaceDepth)
        {
            transform.position = new Vector3(transform.position.x, surfaceDepth, transform.position.z);
            attack.StartAttack();
            if (healthBar != null)
            {
                healthBar.gameObject.SetActive(true);
            }
            state = State.Attacking;
        }

        
    }

    private void OnAttackEnd(object sender, EventArgs e)
    {
        // The agent is turned back on before SetDestination hands it the escape path.
        agent.enabled = true;
        SetRandomDestination();
        state = State.Run;
    }

    private void SetRandomDestination()
    {
        Vector3 randomDirection = Utility_VectorMotion.GetRandomInPlaneDirection();
        Vector3 destination = transform.position + randomDirection * hidingRange;
        SetDestination(destination);
    }

    private void Move()
    {
        float errorBuffer = .1f;
        if (GetSqrDistanceToDestination() < errorBuffer)
        {
            // The arrival point becomes the new surface, so the next rise returns to this height.
            surfaceDepth = transform.position.y;
            targetDepth = transform.position.y - hidingDepth;
            state = State.Hide;
            OnStartDig?.Invoke(this, EventArgs.Empty);
            agent.enabled = false;
        }
    }


}
