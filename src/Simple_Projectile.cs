/*
 * SetUp points the object along the given direction, launches its Rigidbody at speed along it, and
 * schedules destruction after projectileLifetime seconds.
 */
using UnityEngine;

[RequireComponent (typeof(Rigidbody))]
public class Simple_Projectile : MonoBehaviour, IProjectile
{
    [SerializeField] float speed;
    [SerializeField] float projectileLifetime;

    Rigidbody body;


    public void SetUp(Vector3 forward)
    {
        transform.forward = forward;
        body = GetComponent<Rigidbody>();
        body.velocity = forward * speed;
        Destroy(gameObject, projectileLifetime);
    }
}
