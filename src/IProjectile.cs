/*
 * Lets a projectile be started along a given forward vector.
 */
using UnityEngine;

public interface IProjectile
{
    void SetUp(Vector3 forward);
}
