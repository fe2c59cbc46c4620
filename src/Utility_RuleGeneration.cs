/*
 * Static helpers for rule-based generation. One rotates a rule (a map from grid offsets to allowed
 * cell types) to face a given direction; the other turns a direction into a world vector.
 */
using System.Collections.Generic;
using UnityEngine;



     public static class Utility_RuleGeneration{
    public static string debugMessage;
    public enum ForwardDirection {Front, Back, Left, Right};
    
    /// <summary>
    /// Front returns the input dictionary itself on the first key, while an empty rule yields a new
    /// empty dictionary for any direction. Height is kept, and the type lists are shared with the
    /// input rather than copied.
    /// </summary>
    public static Dictionary<Vector3Int, List<Map_Generator.CellType>> RotateRuleByCoordinates(Dictionary<Vector3Int, List<Map_Generator.CellType>> rule, ForwardDirection dir){

        Dictionary<Vector3Int, List<Map_Generator.CellType>> newRule = new Dictionary<Vector3Int, List<Map_Generator.CellType>>();
        debugMessage = "newRule KeyLength"+newRule.Keys.Count;

        foreach(Vector3Int coord in rule.Keys){
            switch (dir)
            {
                case ForwardDirection.Front:
                    return rule;
                case ForwardDirection.Back:
                    // Back turns 180° by negating x and z.
                    newRule.Add(new Vector3Int(-coord.x, coord.y, -coord.z), rule[coord]);
                    break;
                case ForwardDirection.Left:
                    // Left maps (x, z) to (-z, x). For example, (1, 0, 2) becomes (-2, 0, 1).
                    newRule.Add(new Vector3Int(-coord.z, coord.y, coord.x), rule[coord]);
                    break;
                case ForwardDirection.Right:
                    // Right maps (x, z) to (z, -x). For example, (1, 0, 2) becomes (2, 0, -1).
                    newRule.Add(new Vector3Int(coord.z, coord.y, -coord.x), rule[coord]);
                    break;
            }
        }
        return newRule;
    }

    public static Vector3 getForwardWorldDirection(ForwardDirection dir){
        switch (dir)
        {
            case ForwardDirection.Front:
                return Vector3.forward;
            case ForwardDirection.Back:
                return Vector3.back;
            case ForwardDirection.Left:
                return Vector3.left;
            case ForwardDirection.Right:
                return Vector3.right;
            default:
                // Values outside the enum fall back to forward.
                return Vector3.forward;
        }
    }

    
}
