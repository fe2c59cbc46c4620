/*
 * Turns a transform about world up toward a flattened look direction, and picks random horizontal
 * directions.
 */
using UnityEngine;

public static class Utility_VectorMotion
{
    public static float RotateTransformTowardsTarget(Transform transform, Vector3 lookDir, float angularSpeed, float angleThreshold)
    {
        lookDir.y = 0;
        float angle = Vector3.SignedAngle(transform.forward, lookDir, Vector3.up);

        // Within the threshold the transform snaps onto the direction and 0 is returned. Otherwise
        // it turns angularSpeed degrees per second toward the direction and returns the absolute
        // angle measured before this turn.
        if (Mathf.Abs(angle) < angleThreshold)
        {
            transform.forward = lookDir;
            return 0;
        }

        if (angle < 0)
        {
            transform.rotation *= Quaternion.Euler(0, -angularSpeed * Time.deltaTime, 0);
        }
        else
        {
            transform.rotation *= Quaternion.Euler(0, angularSpeed * Time.deltaTime, 0);
        }

        return Mathf.Abs(angle);
    }

    public static Vector3 GetRandomInPlaneDirection()
    {
        float x = Random.Range(-1f, 1f);
        float z = Random.Range(-1f, 1f);
        // A sample of exactly zero on both axes normalizes to the zero vector.
        return new Vector3(x, 0, z).normalized;
    }
}
