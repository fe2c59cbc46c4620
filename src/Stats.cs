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
        // Entries are added to dictionaries this method does not create, so they must exist before
        // it runs, and a repeated statKey makes Add throw.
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
