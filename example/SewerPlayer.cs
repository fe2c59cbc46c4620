// The Sewer level's player, its light, its attacks and the state-machine character.
using UnityEngine;

public static class SewerPlayer
{
    /// <summary>Builds the player at position; returns the player object.</summary>
    public static GameObject Build(Vector3 position)
    {
        return Build_Object("Player", position);
    }

    static GameObject Build_Object(string name, Vector3 position) => global::Build.Object(name, position, null, Layers.Player);
}
