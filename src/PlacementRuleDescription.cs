using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Placement rules of a hallway or stairs prefab: for each offset from its cell (facing
/// forward), the cell types allowed there.
/// </summary>
public class PlacementRuleDescription : MonoBehaviour
{
    [System.Serializable]
    public class Rule
    {
        public Vector3Int offset;
        public List<Map_Generator.CellType> allowedTypes;
    }

    [SerializeField] private List<Rule> rules = new List<Rule>();
    private Dictionary<Vector3Int, List<Map_Generator.CellType>> rulesDictionary;

    /// <summary>
    /// Rebuilds the lookup from the list. A repeated offset throws.
    /// </summary>
    public void InitializeRules()
    {
        rulesDictionary = new Dictionary<Vector3Int, List<Map_Generator.CellType>>();
        foreach (Rule rule in rules)
        {
            rulesDictionary.Add(rule.offset, rule.allowedTypes);
        }
    }

    public Dictionary<Vector3Int, List<Map_Generator.CellType>> GetRules()
    {
        return rulesDictionary;
    }
}
