/*
 * Holds a single public GameObject field, light, set in the inspector.
 */
using UnityEngine;

public class Ref_PlayerOtherPrefabs : MonoBehaviour
{
    public GameObject light;
}
