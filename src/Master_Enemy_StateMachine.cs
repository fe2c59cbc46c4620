using UnityEngine;
using UnityEngine.AI;


[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(ICombat_State_Machine))]
[RequireComponent(typeof(Ground_Detection))]
public class Master_Enemy_StateMachine : MonoBehaviour
{
    /// <summary>
    /// Top-level AI mode. Update runs only the machine that matches it.
    /// </summary>
    public enum State
    {
        Patrol, Fight, Stunned
    }

    public State GetState()
    {
        return state;
    }

    public GameObject target;
    NavMeshAgent agent;

    [SerializeField]
    LayerMask walkMask;

    [SerializeField]
    bool roomEnemy;
    bool inert;

    //states
    [SerializeField]
    State state;

    //Patrol Settings
    [Header("Patrol Settings")]
    [SerializeField]
    float radius; //patrol Around Point

    [SerializeField]
    float speed; //fight walk speed

    //AttackType
    [Header("AttackType")]

    ICombat_State_Machine attackStateMachine;

    Patrol_State patrolMachine;
    ColliderHealth health;

    IStun stun;

    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        // Room enemies start inert and ignore triggers until a door opening activates them.
        inert = roomEnemy;
        patrolMachine = new Patrol_State(radius, transform,walkMask, agent);

        stun = new IStun_Launch();
        attackStateMachine = GetComponent<ICombat_State_Machine>();
        health = GetComponent<ColliderHealth>();

        StunHandler stunHandler = GetComponent<StunHandler>();
        stunHandler.OnStunnedStarted += OnStunStarted;
        stunHandler.OnStunnedEnded += OnStunEnded;
    }

    private void Update()
    {
        switch (state)
        {
            case State.Patrol:
                patrolMachine.Run();
                break;
            case State.Fight:
                attackStateMachine.Run();
                break;
            case State.Stunned:
                stun.Run();
                break;
        }

    }

    /// <summary>
    /// Door handler. It clears inert and aims at the player from the event, unless the enemy is
    /// already fighting.
    /// </summary>
    public void ActivateEnemy(object sender, Door.EventArgs_OnDoorOpen e)
    {
        inert = false;
        if (state == State.Fight)
            return;
        target = e.player;
        attackStateMachine.SetPlayer(this.target.transform);
        state = State.Fight;
    }
    void OnTriggerEnter(Collider other)
    {
        if (inert)
            return;
        if (state == State.Fight)
            return;
        
        // Whatever collider enters becomes the target, with no layer or tag check here.
        target = other.transform.gameObject;

        attackStateMachine.SetPlayer(this.target.transform);
        state = State.Fight;
    }

    void OnTriggerExit(Collider other)
    {
        // An inert enemy keeps its state when a collider leaves the trigger, and only its target
        // leaving ends the fight. A stun runs on, and its end picks Patrol as there is no target.
        if (inert || other.gameObject != target)
            return;
        if (state != State.Stunned)
            state = State.Patrol;
        target = null;
    }

    private void OnStunStarted(object sender, StunHandler.EventArgsOnStunnedStarted e)
    {
        state = State.Stunned;
        stun.StartStun(transform, agent, e.stunMoveVector, GetComponent<Ground_Detection>());

    }
    /// <summary>
    /// The stun resumes Fight while there is a target, and Patrol when there is none.
    /// </summary>
    private void OnStunEnded(object sender, System.EventArgs e)
    {
        stun.EndStun();
        state = target != null ? State.Fight : State.Patrol;
        agent.enabled = true;
    }
}
