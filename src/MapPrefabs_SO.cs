using UnityEngine;

/// <summary>
/// The prefabs Map_Generator places: rooms (with Room_Settings), hallways and stairs (with
/// PlacementRuleDescription).
/// </summary>
[CreateAssetMenu(menuName = "Map Prefabs")]
public class MapPrefabs_SO : ScriptableObject
{
    public GameObject[] roomPrefabs;
    public GameObject[] hallwayPrefabs;
    public GameObject[] stairPrefabs;
}
