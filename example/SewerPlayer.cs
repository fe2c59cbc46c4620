// The Sewer level's player, its light, its attacks and the state-machine character.
using System.Collections.Generic;
using UnityEngine;

public static class SewerPlayer
{
    /// <summary>Builds the player at position; returns the player object.</summary>
    public static GameObject Build(Vector3 position)
    {
        // What the enemies read of the player until the full player is built: its body, its attack
        // positions and the cameras the health bars face.
        GameObject player = Build_Object("Player", position);
        global::Build.Add<CharacterController>(player, "center", Vector3.up, "radius", 0.4f, "height", 2f);
        global::Build.Add<Player_Input>(player);
        global::Build.Add<Smart_Locations>(player, "numerOfDirecitons", 8, "BodyLocationsList", new List<BodyLocationsStruct>());
        GameObject follow = global::Build.Object("Follow Camera", position + new Vector3(0, 2, -4), player.transform);
        global::Build.Add<Camera>(follow);
        GameObject aiming = global::Build.Object("Aiming Camera", position + new Vector3(0.5f, 1.8f, -1.5f), player.transform);
        global::Build.Add<Camera>(aiming);
        aiming.SetActive(false);
        global::Build.Add<Camera_Ref>(player, "followCamera", follow, "AimingCamera", aiming);
        return player;
    }

    static GameObject Build_Object(string name, Vector3 position) => global::Build.Object(name, position, null, Layers.Player);
}
