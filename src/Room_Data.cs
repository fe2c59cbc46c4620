/*
 * A serializable record for one room. Cell type and size are set in the inspector, while location,
 * prefab index and spawned object are hidden and filled elsewhere.
 */
using UnityEngine;
using PathCreation;

[System.Serializable]
public class Room_Data{

    public Map_Generator.CellType type;
    [HideInInspector]public Vector3Int location;
    [HideInInspector]public int prefabIndex;
    [HideInInspector]public GameObject go;
    public Vector3Int size;

    
}
