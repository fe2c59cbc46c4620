/*
 * Hallway cell that chooses a hallway prefab and facing to fit the cells around it.
 * GetPrefabandRotation tries every prefab in the hallway list with each of four facings. For each
 * facing it rotates the prefab's placement rules, which map offsets to allowed cell types, and
 * tests each offset against the grid around this cell. The result is the last prefab and facing,
 * in list order and in the order Front, Right, Left, Back, whose offsets all match. When none
 * match, go is null and forward is zero.
 */
using System.Collections.Generic;
using UnityEngine;


public class Cell_Hallway : Cell
{
    public Cell_Hallway(Vector3Int location, Grid3D<Cell> grid)
    {
        type = Map_Generator.CellType.Hallway;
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

        foreach (GameObject hallwayPrefab in mapRulesAndPrefabs.hallwayPrefabs)
        {
            PlacementRuleDescription ruleDescription = hallwayPrefab.GetComponent<PlacementRuleDescription>();
            // Rules are rebuilt before GetRules reads them on every call, and each prefab needs a
            // PlacementRuleDescription component.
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
                debugMessage += "\nGameObject: " + hallwayPrefab.name;
                debugMessage += "\n" + direction.ToString();
                // Inside this loop, location is the rotated rule offset and hides the field, while
                // this.location is the cell's own grid position.
                foreach (Vector3Int location in rotatedMap.Keys)
                {
                    debugMessage += "\n";
                    debugMessage += location.ToString();

                    bool locationValid = false;
                    foreach (Map_Generator.CellType type in rotatedMap[location])
                    {
                        debugMessage += "\nchecking type" + type.ToString();
                        // An offset passes when any of its listed types matches. For example, cell
                        // (2,0,3) with offset (1,0,0) listing Room passes if grid[(3,0,3)] is a
                        // Room; if that point is off the grid, it passes only if None is listed.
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
                    // A single failing offset rejects this facing.
                    if (!locationValid)
                    {
                        validLocation = false;
                        break;
                    }

                }
                // There is no break, so a later valid facing or prefab overwrites this one.
                if (validLocation)
                {
                    //set for valid direction
                    rotationAndPrefab.go = hallwayPrefab;
                    rotationAndPrefab.forward = Utility_RuleGeneration.getForwardWorldDirection(direction);
                }
            }
        }
        return rotationAndPrefab;
    }
}
