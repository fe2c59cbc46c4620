/*
 * Copies the target's position every frame and leaves rotation untouched.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour
{
    public Transform target;

    private void Update()
    {
        transform.position = target.position;
    }
}
