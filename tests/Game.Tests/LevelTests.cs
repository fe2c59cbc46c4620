using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void A_stats_asset_builds_its_global_and_local_lookups()
    {
        var stats = ScriptableObject.CreateInstance<Stats>();
        Host.Set(stats,
            "globalStatsList", new List<StatStruct> { new StatStruct { statKey = Stats.Stat.MaxHealth, value = 100 } },
            "localStatsList", new List<StatStruct> { new StatStruct { statKey = Stats.Stat.Health, value = 40 }, new StatStruct { statKey = Stats.Stat.Strength, value = 3 } });
        stats.Initialize();
        Assert.Equal(100, stats.globalStats[Stats.Stat.MaxHealth]);
        Assert.Equal(new Dictionary<Stats.Stat, float> { [Stats.Stat.Health] = 40, [Stats.Stat.Strength] = 3 }, stats.localStats);
    }
}
