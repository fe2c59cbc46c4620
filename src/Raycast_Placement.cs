/*
 * Each frame, moves a target object to the point where a ray from Origin hits the chosen layers.
 * When the ray misses or raycasting is off, the target goes to the point maxDistance ahead along
 * Origin's forward.
 */
using UnityEngine;

public class Raycast_Placement : MonoBehaviour
{
    public bool useRaycast = true;
    public enum Direction { Forward, BackWards, Left, Right, Up, Downward}

    public Direction direction;

    public GameObject Origin;
    public GameObject TargetToMove;
    public float maxDistance;

    public LayerMask raycastMask;

    // Update is called once per frame
    void Update()
    {
        if(!useRaycast)
        {
            // Places the target maxDistance in front of the origin.
            TargetToMove.transform.position = Origin.transform.position + Origin.transform.forward * maxDistance;
            return;
        }

        RaycastHit hit;
        // The ray direction comes from this component's own transform through GetDirection, while
        // its start point and the fallback point use Origin.
        if (Physics.Raycast(Origin.transform.position, GetDirection(direction), out hit, maxDistance, raycastMask))
        {
            TargetToMove.transform.position = hit.point;
        }
        else
        {
            TargetToMove.transform.position = Origin.transform.position + Origin.transform.forward * maxDistance;
        }
    }

    /// <summary>
    /// Maps the enum to one of this object's local axes expressed in world space; any unmatched
    /// value returns forward.
    /// </summary>
    Vector3 GetDirection(Direction dir)
    {
        switch (dir)
        {
            case Direction.Forward: return transform.forward;
            case Direction.BackWards: return -transform.forward;
            case Direction.Left: return -transform.right;
            case Direction.Right: return transform.right;
            case Direction.Up: return transform.up;
            case Direction.Downward: return -transform.up;
        }
        return transform.forward;
    }
}
