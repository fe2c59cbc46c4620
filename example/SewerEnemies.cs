// The Sewer level's enemies: one of each combat behaviour, and the inert room enemy behind the door.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.VFX;
using B = Build;

public static class SewerEnemies
{
    public static void Build()
    {
        // Stops 4 to 7 from the player (5.5 when it has to move), charges a bolt above its head, releases it halfway.
        GameObject mage = Enemy("Mage", new Vector3(-25, 0, 0));
        B.Add<ICombat_Stop_And_Shoot>(mage, "idealRange", 5.5f, "minRange", 4f, "maxRange", 7f, "attackAngleThreshold", 5f);
        B.Add<IAttack_Basic_Ranged>(mage, "firePoint", Point("FirePoint", mage, 1.3f), "chargingPoint", Point("ChargingPoint", mage, 2.4f, 0.3f),
            "chargedAttack", true, "attackDuration", 2f, "projectileReleasePercent", 0.5f, "projectile", Projectile("MageBolt", 12f, 4f), "lifeTime", 3f);
        B.Add<Animator>(mage);
        B.Add<SkeletalMageAnimationController>(mage);

        // Sinks 2 below the ground, digs out when the player is 2 to 8 away, spits, runs 3 off and sinks again.
        GameObject burrower = Enemy("Burrower", new Vector3(-25, 0, 20));
        B.Add<ICombat_Hide_And_Shoot>(burrower, "minRange", 2f, "maxRange", 8f, "attackAngleThreshold", 5f, "hidingRange", 3f,
            "hidingDepth", 2f, "burrowSpeed", 4f, "unBurrowSpeed", 4f);
        B.Add<IAttack_Basic_Ranged>(burrower, "firePoint", Point("FirePoint", burrower, 0.8f), "attackDuration", 1f,
            "projectileReleasePercent", 0.5f, "projectile", Projectile("Spit", 10f, 3f), "lifeTime", 2f);
        B.Add<Animator>(B.Object("Model", burrower.transform.position, burrower.transform));
        B.Add<Hide_And_Shoot_Animator>(burrower);

        // Keeps 5 from the player, shoots 5 pellets spread up to 10 degrees each way.
        GameObject shotgunner = Enemy("Shotgunner", new Vector3(25, 0, 0));
        B.Add<ICombat_Strafe_And_Shoot>(shotgunner, "idealRange", 5f, "minRange", 3.5f, "maxRange", 7f, "attackAngleThreshold", 5f);
        B.Add<IAttack_ShotGun>(shotgunner, "firePoint", Point("FirePoint", shotgunner, 1.2f), "attackDuration", 1.5f,
            "projectileReleasePercent", 0.3f, "projectile", Projectile("Pellet", 15f, 2f), "lifeTime", 1f, "numOfProjectiles", 5, "MaxSpreadAngle", 10f);

        // Stops 5 from the player (idealRange - 1) and breathes a box growing from 2 to 6 long.
        GameObject breather = Enemy("Breather", new Vector3(25, 0, 20));
        B.Add<ICombat_Stop_And_Attack>(breather, "idealRange", 6f, "attackAngleThreshold", 5f);
        Host.Set(Breath(breather, 6f, 2f, 0.5f), "damageStartBuffer", 0.1f);

        // Flies above head height, circles the player 4 away, swoops onto it after 2 to 4 s and bites.
        GameObject flyer = Enemy("Flyer", new Vector3(0, 0, -25), false, 2.2f);
        B.Add<ICombat_Base_Flyer>(flyer, "circleRadius", 4f, "circleTimeMin", 2f, "circleTimeMax", 4f, "attackAngleThreshold", 5f);
        Breath(flyer, 2f, 2f, 0.3f);

        GameObject wallHider = Enemy("WallHider", new Vector3(20, 0, -25));
        B.Add<ICombat_HideWall_And_Grab>(wallHider, "attackAngleThreshold", 5f);
        Breath(wallHider, 2f, 2f, 0.3f);
    }

    /// <summary>An enemy that stays inert until its room's door opens: then it closes in and claws.</summary>
    public static Master_Enemy_StateMachine RoomEnemy(Vector3 position)
    {
        GameObject enemy = Enemy("RoomEnemy", position, true);
        B.Add<ICombat_Stop_And_Attack>(enemy, "idealRange", 2.5f, "attackAngleThreshold", 5f);
        Breath(enemy, 2.5f, 2f, 0.4f);
        return enemy.GetComponent<Master_Enemy_StateMachine>();
    }

    /// <summary>What every enemy holds: agent, ground detection, stun, a detection trigger on the root, and a
    /// child body collider with ColliderHealth and a health bar. The combat and attack scripts come after.
    /// hover lifts the body off the ground (a flyer's).</summary>
    public static GameObject Enemy(string name, Vector3 position, bool roomEnemy = false, float hover = 0f)
    {
        GameObject enemy = B.Object(name, position, null, Layers.IgnoreRaycast);
        B.Add<NavMeshAgent>(enemy).speed = 3.5f;
        B.Add<Ground_Detection>(enemy, "groundMask", (LayerMask)Layers.Mask(Layers.Ground),
            "groundDetectionDistance", 0.2f, "groundedUpdateBroadCastRate", 1f);
        B.Add<StunHandler>(enemy, "knockBackStunStrength", 5f, "stunThreshold", 10, "stunDecayTime", 2f, "stunTime", 1f);
        // Wider than every fighting range, so the player stays inside while the enemy keeps its distance.
        BoxCollider detection = B.Box(enemy, new Vector3(16, 4, 16), true);
        detection.center = new Vector3(0, 1, 0);
        detection.excludeLayers = Layers.Mask(Layers.Projectile, Layers.Enemy, Layers.Character);
        B.Add<Master_Enemy_StateMachine>(enemy, "walkMask", (LayerMask)Layers.Mask(Layers.Ground),
            "roomEnemy", roomEnemy, "radius", 3f, "speed", 3.5f);

        Body(enemy, Layers.Enemy, 20, true, hover);
        return enemy;
    }

    /// <summary>A 1x2x1 body collider named after its owner (MageBody), hover above the owner's feet, with
    /// ColliderHealth and a health bar; with destroyObject the owner is removed corpseTime after its death.</summary>
    public static void Body(GameObject owner, int layer, int maxHealth, bool destroyObject, float hover = 0f)
    {
        GameObject body = B.Object(owner.name + "Body", owner.transform.position + Vector3.up * (1 + hover), owner.transform, layer);
        B.Box(body, new Vector3(1, 2, 1));
        B.Add<ColliderHealth>(body, "maxHealth", maxHealth, "corpseTime", 2f, "destroyObject", destroyObject,
            "healthBar", HealthBarPrefab(), "healthBarOffset", new Vector3(0, 1.5f, 0));
    }

    static GameObject HealthBarPrefab()
    {
        GameObject bar = B.Object("HealthBar", Vector3.zero);
        GameObject fill = B.Object("Bar", Vector3.zero, bar.transform);
        B.Add<HealthBar>(bar, "Bar", fill.transform);
        return Host.Prefab(bar);
    }

    /// <summary>A point in front of the enemy (forward metres ahead) at the given height.</summary>
    static Transform Point(string name, GameObject enemy, float height, float forward = 1f)
        => B.Object(name, enemy.transform.position + new Vector3(0, height, forward), enemy.transform).transform;

    /// <summary>A bolt that flies straight, hurts what it hits and is gone; it passes through enemies and bolts,
    /// so it never hits its own shooter.</summary>
    static GameObject Projectile(string name, float speed, float damage)
    {
        GameObject bolt = B.Object(name, Vector3.zero, null, Layers.Projectile);
        B.Add<Rigidbody>(bolt, "useGravity", false);
        B.Box(bolt, Vector3.one * 0.3f).excludeLayers = Layers.Mask(Layers.Enemy, Layers.Projectile);
        B.Add<Simple_Projectile>(bolt, "speed", speed, "projectileLifetime", 3f);
        B.Add<ColliderDamage>(bolt, "damage", damage, "collisionType", 2); // DESTROY
        return Host.Prefab(bolt);
    }

    /// <summary>A breath (or bite, or claw) on the Player layer: its box grows from minHitBoxRange to range
    /// during the attack and deals 2 every 0.1 s to the ColliderHealth inside.</summary>
    static IAttack_BreathWeapon Breath(GameObject enemy, float range, float height, float duration)
    {
        GameObject effect = B.Object(enemy.name + "Breath", Vector3.zero);
        B.Add<VisualEffect>(effect);
        return B.Add<IAttack_BreathWeapon>(enemy, "effectPrefab", Host.Prefab(effect), "attackDuration", duration, "range", range,
            "minHitBoxRange", Mathf.Min(2f, range / 2), "height", height, "damePerTick", 2f, "hitMask", (LayerMask)Layers.Mask(Layers.Player));
    }
}
