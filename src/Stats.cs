/*
 * Holds serialized global and local stat lists and turns them into lookups by Stat. globalStats
 * and localStats are null until Initialize runs.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Stats")]
public class Stats : ScriptableObject
{
    
    public Stat stat;
    public enum Stat
    {
        MaxHealth,
        Health,
        Strength,
        Dexterity,
        Constituion,
    }

    [SerializeField]
    private List<StatStruct> globalStatsList;
    [SerializeField]
    private List<StatStruct> localStatsList;
    public Dictionary<Stat, float> globalStats;
    public Dictionary<Stat, float> localStats;

    public void Initialize()
    {
        // Each call rebuilds both lookups; a repeated statKey makes Add throw.
        globalStats = new Dictionary<Stat, float>();
        localStats = new Dictionary<Stat, float>();
        // The global and local lists are filled separately, so the same key may appear once in
        // each.
        foreach(StatStruct item in globalStatsList)
        {
            globalStats.Add(item.statKey, item.value);
        }
        foreach(StatStruct item in localStatsList)
        {
            localStats.Add(item.statKey, item.value);
        }
    }
}
