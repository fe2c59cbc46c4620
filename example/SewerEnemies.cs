// The Sewer level's enemies: one of each combat behaviour, and the inert room enemy behind the door.
using UnityEngine;

public static class SewerEnemies
{
    public static void Build()
    {
    }

    /// <summary>An enemy that stays inert until its room's door opens.</summary>
    public static Master_Enemy_StateMachine RoomEnemy(Vector3 position)
    {
        return null;
    }
}
