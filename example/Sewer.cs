// The Sewer level, as its engine scene file would hold it.
using UnityEngine;
using B = Build;

public static class Sewer
{
    public static void Build()
    {
        // A 100x1x100 block centred at y -0.5, so its top face is at y 0, on the Ground layer.
        B.Block("Ground", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
        // Four 4-high walls on the edges at ±50. They are on Default rather than Ground, so the
        // enemies' Ground-only groundMask and walkMask leave them out.
        foreach (var (center, size) in new[] { (new Vector3(0, 2, 50), new Vector3(100, 4, 1)), (new Vector3(0, 2, -50), new Vector3(100, 4, 1)),
                     (new Vector3(50, 2, 0), new Vector3(1, 4, 100)), (new Vector3(-50, 2, 0), new Vector3(1, 4, 100)) })
            B.Block("Wall", center, size, Layers.Default);
        SewerPlayer.Build(Vector3.zero);
        // The platform top is at y 2, so the character starts on its own raised platform away from
        // the player.
        SewerPlayer.Character(new Vector3(-30, 2, -30));
        SewerEnemies.Build();
        // RoomEnemy is evaluated first, so the enemy at z 12 exists before the door at z 3 is
        // given it in roomEnemies.
        Door(new Vector3(0, 0, 3), SewerEnemies.RoomEnemy(new Vector3(0, 0, 12)));

        GameObject look = B.Object("Look_At_Camera", new Vector3(5, 1, 5));
        GameObject lookObject = B.Object("Look_Object", new Vector3(5, 2, 5), look.transform);
        // The camera field is set directly on the returned component rather than through Host.Set.
        B.Add<Look_At_Camera>(look, "lookObject", lookObject).camera = Camera_Ref.PlayerCameras.FOLLOW;
    }

    /// <summary>A door (its collider on a child, where Player_Object_Interaction looks for it) with two dark
    /// room lights and the room's enemy behind it.</summary>
    static void Door(Vector3 position, Master_Enemy_StateMachine roomEnemy)
    {
        // From a door at (0,0,3), the lights land at (-3,3,8) and (3,3,8): behind the door, 3 up
        // and 3 to each side.
        var lights = new[] { RoomLight(position + new Vector3(-3, 3, 5)), RoomLight(position + new Vector3(3, 3, 5)) };
        GameObject door = B.Object("Door", position);
        B.Add<Animator>(door);
        B.Add<Door>(door, "timeTillLightEvent", 1f, "lights", lights, "roomEnemies", new[] { roomEnemy });
        GameObject panel = B.Object("Door_Panel", position, door.transform, Layers.Interactable);
        // A centre 1.5 up on a 3-high box puts the box's bottom at the panel's origin.
        B.Box(panel, new Vector3(3, 3, 0.5f)).center = new Vector3(0, 1.5f, 0);
    }

    static RoomLight RoomLight(Vector3 position)
    {
        GameObject light = B.Object("RoomLight", position);
        B.Add<Light>(light).intensity = 0;
        var trails = B.Add<ParticleSystem>(light);
        var hit = B.Add<ParticleSystem>(B.Object("Hit_Effect", position, light.transform));
        return B.Add<RoomLight>(light, "lightTrails", trails, "hitEffect", hit, "lightOnIntensity", 5f);
    }
}
