/*
 * Stairs cell that chooses a stair prefab and facing from the stair list, using the same matching
 * as hallway cells. For each prefab and each of the facings Front, Right, Left and Back, the
 * placement rules are rotated. Every rule offset must then find its allowed type at this cell's
 * position plus the offset. The last prefab and facing that pass are returned; if none pass, the
 * result is default, with a null go and a zero forward.
 */
using System.Collections.Generic;
using UnityEngine;


public class Cell_Stairs : Cell
{
    public Cell_Stairs(Vector3Int location, Grid3D<Cell> grid)
    {
        type = Map_Generator.CellType.Stairs;
        this.location = location;
        this.grid = grid;
    }


    public struct PrefabAndRotation
    {
        public GameObject go;
        public Vector3 forward;
    }

    public string debugMessage;
    public PrefabAndRotation GetPrefabandRotation(MapPrefabs_SO mapRulesAndPrefabs)
    {
        PrefabAndRotation rotationAndPrefab = new PrefabAndRotation();

        foreach (GameObject stairPrefab in mapRulesAndPrefabs.stairPrefabs)
        {
            PlacementRuleDescription ruleDescription = stairPrefab.GetComponent<PlacementRuleDescription>();
            // Rules are initialised freshly for each prefab on every call before they are read,
            // and each prefab must carry PlacementRuleDescription.
            ruleDescription.InitializeRules();
            Dictionary<Vector3Int, List<Map_Generator.CellType>> map = ruleDescription.GetRules();

            Utility_RuleGeneration.ForwardDirection[] directions = new Utility_RuleGeneration.ForwardDirection[]
            {
                Utility_RuleGeneration.ForwardDirection.Front , Utility_RuleGeneration.ForwardDirection.Right,
                Utility_RuleGeneration.ForwardDirection.Left , Utility_RuleGeneration.ForwardDirection.Back
            };
            foreach (Utility_RuleGeneration.ForwardDirection direction in directions)
            {
                var rotatedMap = Utility_RuleGeneration.RotateRuleByCoordinates(map, direction);
                //iterate through all directions and check walls 
                //if wall Neighbor is a room then return rotation 
                bool validLocation = true;

                debugMessage += "\nLOCATION: " + location.ToString();
                debugMessage += "\nGameObject: " + stairPrefab.name;
                debugMessage += "\n" + direction.ToString();
                // The loop variable location is the rule offset, not the cell position; the cell's
                // own position is read as this.location.
                foreach (Vector3Int location in rotatedMap.Keys)
                {
                    debugMessage += "\n";
                    debugMessage += location.ToString();

                    bool locationValid = false;
                    foreach (Map_Generator.CellType type in rotatedMap[location])
                    {
                        debugMessage += "\nchecking type" + type.ToString();
                        // For example, a cell at (0,1,0) with offset (0,1,0) checks grid[(0,2,0)]
                        // against the listed types. Points outside the grid count as None.
                        if (grid.InBounds(this.location + location))
                        {
                            if (type == grid[this.location + location].GetCellType())
                            {

                                locationValid = true;
                            }
                        }
                        else
                        {
                            if (type == Map_Generator.CellType.None)
                            {
                                locationValid = true;
                            }
                        }

                    }
                    debugMessage += "Valid Location: " + locationValid.ToString();
                    // The first offset that fails abandons this facing.
                    if (!locationValid)
                    {
                        validLocation = false;
                        break;
                    }

                }
                // A later passing facing or prefab replaces this choice, so the last match wins.
                if (validLocation)
                {
                    //set for valid direction
                    rotationAndPrefab.go = stairPrefab;
                    rotationAndPrefab.forward = Utility_RuleGeneration.getForwardWorldDirection(direction);
                }
            }
        }
        return rotationAndPrefab;
    }
}
