using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A player attack: its attack object, weapon graphic and where the weapon is held.
/// </summary>
[System.Serializable]
public struct AttackStruct
{
    public GameObject iAttackGameObject;
    public bool rigArms;
    public List<AnimationClip> animationList;
    public Smart_Locations.BodyLocations bodyLocation;
    public GameObject weaponGameObject;
    public Vector3 weaponPosition;
    /// <summary>
    /// Euler angles, relative to the body location.
    /// </summary>
    public Vector3 weaponRotation;
}
