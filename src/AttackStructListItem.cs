using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inspector entry of AttackDictionary_SO: an AttackStruct with its key.
/// </summary>
[System.Serializable]
public class AttackStructListItem
{
    public PlayerAttack ID;
    public GameObject iAttackGameObject;
    public bool rigArms;
    public List<AnimationClip> animationList;
    public Smart_Locations.BodyLocations bodyLocation;
    public GameObject weaponGameObject;
    public Vector3 weaponPosition;
    public Vector3 weaponRotation;
}
