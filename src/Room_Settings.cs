/*
 * A per-room component holding the room's data, a 3×3 cell type grid and its wall objects.
 * SetUpWalls converts each wall's local position into an integer cell-grid coordinate and indexes
 * the wall by it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Room_Settings : MonoBehaviour
{
    public Room_Data roomData;
    public Map_Generator.CellType[,] cellMatrix = new Map_Generator.CellType[3,3];
    
    [SerializeField] GameObject[] wallGameobjects;
    public Dictionary<Vector3Int, GameObject> wallsDictionary;

    public void SetUpWalls(){
       wallsDictionary = new Dictionary<Vector3Int, GameObject>();

        foreach(GameObject wall in wallGameobjects){ //discretize wallLocation
            // Converts world units into cell units.
            Vector3 localPosition = wall.transform.localPosition / Map_Generator.cellSize ;
            Vector3Int wallLocation = new Vector3Int(0,0,0);
            // A fractional part above 0.25 pushes the coordinate outward from zero. For example,
            // 1.5 becomes 2, -1.5 becomes -2, and 1.2 stays 1.
            if(Mathf.Abs(localPosition.x)%1 > 0.25f){
                if(localPosition.x > 0){
                    wallLocation.x = Mathf.RoundToInt(localPosition.x + .5f);
                }else{
                    wallLocation.x = Mathf.RoundToInt(localPosition.x - .5f);
                }
                
            }else{
                wallLocation.x = Mathf.RoundToInt(localPosition.x);
            }
            if(Mathf.Abs(localPosition.z)%1 > 0.25f){
                if(localPosition.z > 0){
                    wallLocation.z = Mathf.RoundToInt(localPosition.z + .5f);
                }else{
                    wallLocation.z = Mathf.RoundToInt(localPosition.z - .5f);
                }
                
            }else{
                wallLocation.z = Mathf.RoundToInt(localPosition.z);
            }
            // Height is simply rounded.
            wallLocation.y = Mathf.RoundToInt(localPosition.y);
            // Two walls that land on the same coordinate make Add throw.
            wallsDictionary.Add(wallLocation, wall);
        }
    }
}
