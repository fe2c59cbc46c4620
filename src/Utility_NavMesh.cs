/*
 * NavMesh and ground-height helpers for agents. Both NavMesh helpers filter by the agent's type
 * and accept every area.
 */
using UnityEngine.AI;
using UnityEngine;

public static class Utility_NavMesh
{
    //Validates if a point is valid on a navmesh returns a valid point using these two methods
    public static Vector3 validateWaypoint(Vector3 currentPosition, Vector3 waypoint, float validationRange, NavMeshAgent agent)
    {
        NavMeshQueryFilter filter = new NavMeshQueryFilter();
        filter.agentTypeID = agent.agentTypeID;
        // -1 sets every bit of the area mask, which admits all areas.
        filter.areaMask = -1;


        NavMeshHit hit;
        // Prefers the nearest NavMesh point within validationRange of the waypoint. If none is
        // found, it falls back to the mesh edge closest to the current position, and finally to
        // the current position itself.
        if (NavMesh.SamplePosition(waypoint,out hit, validationRange, filter))
        {
            return hit.position;
        }
        
        if (NavMesh.FindClosestEdge(currentPosition, out hit, filter))
        {
            return hit.position;
        }

        
        Debug.LogWarning("NoValidPointfound, something went wrong in point valiidation");
        return currentPosition;
        
    }

    public static Vector3 FindClosestEdge(Vector3 currentPosition, NavMeshAgent agent)
    {
        NavMeshQueryFilter filter = new NavMeshQueryFilter();
        filter.agentTypeID = agent.agentTypeID;
        filter.areaMask = -1;

        NavMeshHit hit;
        NavMesh.FindClosestEdge(currentPosition, out hit, filter);
        return hit.position;
    }

    public static Vector3 getPointOnHorizontalPlane(Vector2 horizontalPlanePosition, LayerMask mask)
    {
        RaycastHit hit;
        // The ray starts at height 50 and runs 100 units down, so it finds surfaces between y 50
        // and y -50; on a miss the point is placed at y 0.
        if (Physics.Raycast(new Vector3(horizontalPlanePosition.x, 50, horizontalPlanePosition.y), Vector3.down, out hit, 100, mask))
        {
            return hit.point;
        }
        return new Vector3(horizontalPlanePosition.x, 0, horizontalPlanePosition.y);
    }
}
