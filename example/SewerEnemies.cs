// The Sewer level's enemies: one of each combat behaviour, and the inert room enemy behind the door.
using UnityEngine;
using UnityEngine.AI;

public static class SewerEnemies
{
    public static void Build()
    {
    }

    /// <summary>An enemy that stays inert until its room's door opens.</summary>
    public static Master_Enemy_StateMachine RoomEnemy(Vector3 position)
    {
        GameObject enemy = Enemy("RoomEnemy", position, true);
        return enemy.GetComponent<Master_Enemy_StateMachine>();
    }

    /// <summary>What every enemy holds: agent, ground detection, stun, a detection trigger on the root, and a
    /// child body collider with ColliderHealth and a health bar. The combat and attack scripts come after.</summary>
    public static GameObject Enemy(string name, Vector3 position, bool roomEnemy = false)
    {
        GameObject enemy = global::Build.Object(name, position, null, Layers.IgnoreRaycast);
        global::Build.Add<NavMeshAgent>(enemy).speed = 3.5f;
        global::Build.Add<Ground_Detection>(enemy, "groundMask", (LayerMask)Layers.Mask(Layers.Ground),
            "groundDetectionDistance", 0.2f, "groundedUpdateBroadCastRate", 1f);
        global::Build.Add<StunHandler>(enemy, "knockBackStunStrength", 5f, "stunThreshold", 10, "stunDecayTime", 2f, "stunTime", 1f);
        BoxCollider detection = global::Build.Box(enemy, new Vector3(10, 4, 10), true);
        detection.center = new Vector3(0, 1, 0);
        detection.excludeLayers = Layers.Mask(Layers.Projectile, Layers.Enemy);
        global::Build.Add<Master_Enemy_StateMachine>(enemy, "walkMask", (LayerMask)Layers.Mask(Layers.Ground),
            "roomEnemy", roomEnemy, "radius", 3f, "speed", 3.5f);

        GameObject body = global::Build.Object("Body", position + Vector3.up, enemy.transform, Layers.Enemy);
        global::Build.Box(body, new Vector3(1, 2, 1));
        global::Build.Add<ColliderHealth>(body, "maxHealth", 20, "corpseTime", 2f, "healthBar", HealthBarPrefab(),
            "healthBarOffset", new Vector3(0, 1.5f, 0));
        return enemy;
    }

    static GameObject HealthBarPrefab()
    {
        GameObject bar = global::Build.Object("HealthBar", Vector3.zero);
        GameObject fill = global::Build.Object("Bar", Vector3.zero, bar.transform);
        global::Build.Add<HealthBar>(bar, "Bar", fill.transform);
        return Host.Prefab(bar);
    }
}
