/*
 * Combat behaviour in which Run does work only in FindWall. That is also the starting state,
 * because SetPlayer leaves state unset and the enum's first member is the default.
 */
using UnityEngine;
using UnityEngine.AI;
public class ICombat_HideWall_And_Grab : ICombat_BaseMachine, ICombat_State_Machine
{

    enum State
    {
        FindWall,
        Move,
        HideInWall,
        WaitAndAmbush,
        Grab,
        AttackAndHold,
        Run,
    }
    private Vector3 wallNormal;
    private State state;

    public override void SetPlayer(Transform player)
    {
        base.SetPlayer(player);
    }


    //interface
    public override void Run()
    {
        switch (state)
        {
            case State.FindWall:
                FindWall();
                break;
            case State.Move:

                break;
            case State.HideInWall:

                break;
            case State.WaitAndAmbush:

                break;
            case State.Grab:

                break;
            case State.AttackAndHold:

                break;
            case State.Run:

                break;
        }
    }

    //states
    private void FindWall()
    {
        Vector3 edgePoint = Utility_NavMesh.FindClosestEdge(transform.position, agent);
        // The destination goes straight to the agent, not through SetDestination, so the stored
        // destination is left unchanged. It is recomputed every frame.
        agent.SetDestination(edgePoint);
    }

    private void Move()
    {
        
    }






}
