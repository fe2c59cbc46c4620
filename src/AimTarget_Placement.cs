/*
 * Keeps an inspector-set object and distance; Start and Update perform no work.
 */
using UnityEngine;

public class AimTarget_Placement : MonoBehaviour
{
    [SerializeField] GameObject targetToMove;
    Camera camera;

    [SerializeField] float distance;

    private void Start()
    {
        
    }

    private void Update()
    {

    }

}
