/*
 * Base for enemy combat behaviours that move with a NavMeshAgent and use an IAttack on the same
 * object. SetPlayer must be called first: it caches the player, its Smart_Locations, and this
 * object's agent and attack. Run then refreshes the vector and distance to the player, which the
 * range, ideal-position and rotation helpers read.
 */
using UnityEngine;
using UnityEngine.AI;

public class ICombat_BaseMachine : MonoBehaviour, ICombat_State_Machine
{

    [Header("Attack Setings")]
    [SerializeField] protected float idealRange;
    [SerializeField]
    private float minRange;
    [SerializeField]
    private float maxRange;
    [Range(1, 10)]
    [SerializeField] protected float attackAngleThreshold;

    protected Transform player;
    protected Smart_Locations playerLocations;

    protected NavMeshAgent agent;
    private Vector3 destination;
    protected Vector3 playerPointingVector;
    protected float distanceToPlayer;

    protected IAttack attack;

    public virtual IAttack GetIAttack()
    {
        return attack;
    }

    public virtual void SetPlayer(Transform player)
    {
        this.player = player;
        playerLocations = player.GetComponent<Smart_Locations>();
        agent = GetComponent<NavMeshAgent>();
        attack = GetComponent<IAttack>();

    }

    public virtual void Run()
    {
        playerPointingVector = player.position - transform.position;
        distanceToPlayer = playerPointingVector.magnitude;
    }
    protected bool checkIfPlayerIsInRange()
    {
        // Both bounds count as in range, so minRange ≤ distance ≤ maxRange returns true.
        if (distanceToPlayer > maxRange || distanceToPlayer < minRange) return false;
        return true;           
    }
    
    protected Vector3 CalculateIdealPosition()
    {
        // Steps back from the player toward this object by idealRange. With this object at the
        // origin, the player at (10,0,0) and idealRange 4, the result is (6,0,0).
        return player.position + (-1 * playerPointingVector / distanceToPlayer) * idealRange;
    }

    protected float GetSqrDistanceToDestination()
    {
        return (destination - transform.position).sqrMagnitude;
    }

    protected void SetDestination(Vector3 destination)
    {
        //make sure destination is on the mesh
        float validationRange = 3f;
        destination = Utility_NavMesh.validateWaypoint(transform.position, destination, validationRange, agent);
        

        // The validated point is stored and given to the agent, not the requested one, so
        // GetSqrDistanceToDestination measures against where the agent is heading.
        this.destination = destination;
        agent.SetDestination(destination);

    }

    protected float RotateTowardsPlayer(Vector3 rotateTarget, float angularSpeed)
    {

        Vector3 directionVect = rotateTarget - transform.position;

        return Utility_VectorMotion.RotateTransformTowardsTarget(transform, directionVect, angularSpeed, attackAngleThreshold);

    }
    protected bool RotateTowardsPlayerFuturePosition()
    {
        // The future position is asked for with the current distance to the player.
        if (RotateTowardsPlayer(playerLocations.GetFuturePosition(distanceToPlayer), agent.angularSpeed) < attackAngleThreshold)
        {
            return true;
        }
        return false;
    }

}
