using System;
using UnityEngine.AI;
using UnityEngine;
/// <summary>
/// Plain class driven by Master_Enemy_StateMachine. It cycles through picking a random waypoint,
/// walking to it and idling.
/// </summary>
public class Patrol_State
{
    LayerMask walkingMask;
    NavMeshAgent agent;


    private enum State
    {
        MOVINGTOWAYPOINT, IDLE, CHANGINGWAYPOINT
    }
    public string debugMessage;
    float radius;
    Transform transform;
    float idleTime;
    float idleTimer;
    State state;
    Vector3 waypoint;
    /// <summary>
    /// Patrol centre. Waypoints are picked around the position at construction, not the current
    /// one.
    /// </summary>
    Vector3 startingPosition;
    public Patrol_State(float radius, Transform transform, LayerMask walkingMask, NavMeshAgent agent)
    {
        debugMessage = "";
        // Starts by choosing a waypoint, so the first Run sets a destination.
        this.state = State.CHANGINGWAYPOINT;
        this.startingPosition = transform.position;
        // Seconds to wait at each waypoint before picking a new one.
        this.idleTime = 3f ;
        this.radius = radius;
        this.walkingMask = walkingMask;
        this.transform = transform;
        this.agent = agent;

    }

    public void Run()
    {
        switch(state)
        {
            case State.MOVINGTOWAYPOINT:
                CheckDestination();
                break;
            case State.IDLE:
                Wait();
                break;
            case State.CHANGINGWAYPOINT:
                ChangeWaypoint();
                break;
        }
    }

    void Wait()
    {
        idleTimer += Time.deltaTime;
        if(idleTimer > idleTime)
        {
            state = State.CHANGINGWAYPOINT;
            idleTimer = 0;

        }
    }

    void CheckDestination()
    {
        // Sent again each frame, since a fight or a stun may have moved the agent's destination.
        agent.SetDestination(waypoint);
        Vector3 distance = waypoint - transform.position;


        // Compared against sqrMagnitude, so the real reach distance is about 0.316 units.
        float minDistance = 0.1f ; 

        if (distance.sqrMagnitude < minDistance) //AI has reached its waypoint //square is cheaper so 
        {
            // Snaps the position, which can make a small jump while the agent is still moving.
            transform.position = waypoint; //force it to land on waypoint if AI is within close enough 
            state = State.IDLE;
            
        }

    }

    void ChangeWaypoint()
    {

        //this is to find a way point and make sure it is of Layer Walkable 
        Vector2 horizontalPlaneVectorCoodinate = new Vector2(startingPosition.x + UnityEngine.Random.Range(-radius, radius), startingPosition.z + UnityEngine.Random.Range(-radius, radius));
        waypoint = Utility_NavMesh.getPointOnHorizontalPlane(horizontalPlaneVectorCoodinate, walkingMask);



        //This is to validate that the waypoints are resonable compared to the AI's current position in 3d space 
        float verticalTolerance = 3f; 
        // Vertical tolerance is in world units between the agent and the candidate point.
        waypoint = Utility_NavMesh.validateWaypoint(transform.position, waypoint, verticalTolerance, agent);
        //update the agent destimation per new waypoint 
        agent.SetDestination(waypoint);
        state = State.MOVINGTOWAYPOINT;
    }

}
