/*
 * Builds a lookup from player attack keys to attack settings, using a list edited in the
 * inspector. Init must run before iAttackDictionary is read, because the field stays null until
 * then.
 */
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(menuName = "AttackDictionary")]
public class AttackDictionary_SO : ScriptableObject
{
    [SerializeField]
    List<AttackStructListItem> Attacks = new List<AttackStructListItem>();
    public Dictionary<PlayerAttack, AttackStruct> iAttackDictionary;


    public void Init()
    {
        iAttackDictionary = new Dictionary<PlayerAttack, AttackStruct>();
        Debug.Log("Attack Disctionary Built");
        // Each list item is copied field by field into a new AttackStruct. A repeated ID makes
        // Dictionary.Add throw, and the entries added before it stay in place.
        foreach (AttackStructListItem item in Attacks)
        {
            AttackStruct attack = new AttackStruct();
            attack.iAttackGameObject = item.iAttackGameObject;
            attack.rigArms = item.rigArms;
            attack.animationList = item.animationList;
            attack.bodyLocation = item.bodyLocation;

            attack.weaponGameObject = item.weaponGameObject;
            attack.weaponPosition = item.weaponPosition;
            attack.weaponRotation = item.weaponRotation;

            iAttackDictionary.Add(item.ID, attack);
        }
    }

}
