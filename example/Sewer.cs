// The Sewer level, as its engine scene file would hold it: see ../shared/JOBS.md.
using UnityEngine;

public static class Sewer
{
    public static void Build()
    {
        global::Build.Block("Ground", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
        SewerPlayer.Build(Vector3.zero);
        SewerPlayer.Character(new Vector3(-30, 2, -30));
        SewerEnemies.Build();
        SewerEnemies.RoomEnemy(new Vector3(0, 0, 12));
    }
}
