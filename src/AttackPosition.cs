/*
 * Holds one serializable direction vector for an attack.
 */
using UnityEngine;

[System.Serializable]
public struct AttackPosition
{
    public Vector3 direction;
}
