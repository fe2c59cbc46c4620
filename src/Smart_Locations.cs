/*
 * Provides body reference points and short-range position predictions. Awake turns
 * BodyLocationsList into a lookup dictionary and sizes the direction array. Each Update refills
 * attackPositions with evenly spaced horizontal directions starting at the body's forward, and
 * stores three future positions extrapolated from the CharacterController velocity, which
 * GetFuturePosition picks by distance.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BodyLocationsStruct
{
    [SerializeField] public Smart_Locations.BodyLocations originKey;

    [SerializeField] public Transform transform;

}

public class Smart_Locations : MonoBehaviour
{
    public List<BodyLocationsStruct> BodyLocationsList;
    public Dictionary<BodyLocations, Transform> bodyLocations; 
    [SerializeField]bool ShowGizmos;

    #region ATTACK_POSITIONS
    /// <summary>
    /// This script defines different locations in the character body that we can later adjust to make the position of the weapon dynamic
    /// </summary>
    [Min(4)][SerializeField]int numerOfDirecitons;
    float deltaAngle;

    public AttackPosition[] attackPositions;

    Vector3[] playerFuturePosition;
    const int FAR=0, MEDIUM=1, CLOSE=2;
    CharacterController controller;
    #endregion  
    public enum BodyLocations { InFront, Back, Head, Chest, RightHand, LeftHand, Weapon, LeftFoot, RightFoot }

    private void Awake()
    {
        playerFuturePosition = new Vector3[3];
        attackPositions = new AttackPosition[numerOfDirecitons];
        // The float cast avoids integer division: 7 directions give about 51.43 degrees, not 51.
        deltaAngle = 360 / (float)numerOfDirecitons;
        controller = GetComponent<CharacterController>();   
        bodyLocations = new Dictionary<BodyLocations, Transform>();

        foreach (var item in BodyLocationsList)
        {
            // Dictionary.Add throws on a repeated originKey, so each location may appear only once
            // in the list.
            bodyLocations.Add(item.originKey, item.transform);
        }
    }

    public Vector3 GetFuturePosition(float distance)
    {
        // Closer targets use shorter look-ahead: under 5 gives 0.25 s, under 10 gives 0.5 s,
        // otherwise 1 s, all from the last Update.
        if(distance < 5) return playerFuturePosition[CLOSE];

        if(distance < 10) return playerFuturePosition[MEDIUM];

        return playerFuturePosition[FAR];
    }

    public Vector3 getPlayerPointingDirection(Vector3 target)
    {
        return (target - transform.position).normalized;
    }
    /// <summary>
    /// With 8 directions the step is 45 degrees, so index 0 is front, 2 is right, 4 is back and 6
    /// is left.
    /// </summary>
    public Vector3 getDirectionBack() => attackPositions[numerOfDirecitons / 2].direction;

    public Vector3 getDirectionFront() => attackPositions[0].direction;

    public Vector3 getDirectionRight() => attackPositions[numerOfDirecitons / 4].direction;

    public Vector3 getDirectionLeft() => attackPositions[3 * numerOfDirecitons / 4].direction;


    private void Update()
    {
        float angle = 0;
        for (int i = 0; i < attackPositions.Length; i++)
        {
            Vector3 dir = transform.forward;
            dir = Quaternion.Euler(0,angle,0) * dir;
            attackPositions[i].direction = dir;
            angle += deltaAngle;
        }

        playerFuturePosition[FAR] = transform.position+controller.velocity;
        playerFuturePosition[MEDIUM] = transform.position+controller.velocity*.5f;
        playerFuturePosition[CLOSE] = transform.position+ controller.velocity* .25f;
    }
}
