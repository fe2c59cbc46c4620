// The Sewer level's player, its light, its attacks and the state-machine character.
using System;
using System.Collections.Generic;
using System.Linq;
using PathCreation;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UnityEngine.VFX;
using Location = Smart_Locations.BodyLocations;
using Mode = Player_Controller.MovementMode;
using Piece = Ref_PlayerModelPiece.ModelPieces;
using B = Build;

/// <summary>
/// Build and Character are the two entry points, and every other method makes a part or an asset
/// that one of them uses.
/// </summary>
public static class SewerPlayer
{
    /// <summary>Builds the player at position; returns the player object.</summary>
    public static GameObject Build(Vector3 position)
    {
        // Runs before the player exists, so the attack holder asset is already made when the
        // player's components are added.
        AttackHolder();
        GameObject player = B.Object("Player", position, null, Layers.Player);
        Transform t = player.transform;
        // Player_Input first, so its events fire before the other scripts' Update.
        B.Add<Player_Input>(player);
        // With center (0,1,0) and height 2, the controller spans the player's feet to 2 m up.
        B.Add<CharacterController>(player, "center", Vector3.up, "radius", 0.4f, "height", 2f);
        // What the enemies' attacks damage: on the Player layer, which the player's own attacks leave out, and wider
        // than the controller (which passes through its own children), so a bolt meets the body first.
        SewerEnemies.Body(player, Layers.Player, 100, false);
        // Each body location is a child named after its enum value, placed by Child at a local
        // offset. For a player at the origin, RightHand ends up at (0.4,1.1,0.3).
        var points = new[] { (Location.InFront, new Vector3(0, 1, 1)), (Location.Back, new Vector3(0, 1.4f, -0.3f)), (Location.RightHand, new Vector3(0.4f, 1.1f, 0.3f)) }
            .Select(p => new BodyLocationsStruct { originKey = p.Item1, transform = Child(p.Item1.ToString(), t, p.Item2).transform }).ToList();
        B.Add<Smart_Locations>(player, "BodyLocationsList", points, "numerOfDirecitons", 8);

        // The follow target is 1.6 up. The follow camera sits 3.5 behind and 0.6 right of it, and
        // the aiming camera closer, at 1.5 behind.
        GameObject follow = Child("CameraFollowTarget", t, new Vector3(0, 1.6f, 0));
        GameObject followCamera = Child("FollowCamera", follow.transform, new Vector3(0.6f, 0.4f, -3.5f));
        GameObject aimingCamera = Child("AimingCamera", follow.transform, new Vector3(0.5f, 0.2f, -1.5f));
        B.Add<Camera>(followCamera);
        B.Add<Camera>(aimingCamera);
        // The aiming camera starts inactive, so "look Player" lists it as hidden. Both cameras are
        // handed to Camera_Ref further down.
        aimingCamera.SetActive(false);
        B.Add<Player_Controller>(player, "acceleration", 30f, "maxWalkSpeed", 4f, "maxSprintSpeed", 8f,
            "blockWalkingSpeed", 2f, "blockSprintSpeed", 3f, "dodgeSpeed", 10f, "dodgeCooldown", 0.4f,
            "maxJumpHeight", 1.2f, "maxJumpeTime", 0.6f, "fallMultiplier", 2f,
            "cameraFollowTarget", follow, "rotationSpeed", 90f, "maxVerticalAngle", 40f, "minVerticalAngle", -30f);
        B.Add<Attack_Loadout>(player, "swapDelay", 0.6f);

        // The model: animator and arm rig, a skeleton, and the nine skinned pieces in ModelPieces order.
        GameObject model = Child("Model", t, Vector3.zero);
        B.Add<Animator>(model);
        B.Add<RigBuilder>(model);
        GameObject rig = Child("Rig", model.transform, Vector3.zero);
        B.Add<Rig>(rig);
        Transform root = Child("Root", model.transform, Vector3.zero).transform;
        // Root is prepended, so the bones array is Root, Hips, Spine, Head, Hand_L, Hand_R, with
        // the root at index 0 and each bone at its height above the root.
        Transform[] bones = new[] { ("Hips", 1f), ("Spine", 1.3f), ("Head", 1.7f), ("Hand_L", 1.1f), ("Hand_R", 1.1f) }
            .Select(b => Child(b.Item1, root, new Vector3(0, b.Item2, 0)).transform).Prepend(root).ToArray();
        // Enum.GetValues returns the values in ascending order. The lookup
        // pieces[(int)Piece.LEFT_HAND] below only finds the right piece while the enum's values
        // run from 0 without gaps.
        SkinnedMeshRenderer[] pieces = Enum.GetValues<Piece>()
            .Select(p => B.Add<SkinnedMeshRenderer>(Child(p.ToString(), model.transform, Vector3.zero), "bones", bones, "rootBone", root)).ToArray();
        // Each of the four constraints sits on its own child of Rig.
        B.Add<Player_Animator>(player, "spineAim", B.Add<MultiAimConstraint>(Child("SpineAim", rig.transform, Vector3.zero)),
            "rightHandAim", B.Add<MultiAimConstraint>(Child("RightHandAim", rig.transform, Vector3.zero)),
            "rightArmAimConstraint", B.Add<TwoBoneIKConstraint>(Child("RightArmIK", rig.transform, Vector3.zero)),
            "leftArmAimConstraint", B.Add<TwoBoneIKConstraint>(Child("LeftArmIK", rig.transform, Vector3.zero)));

        B.Add<Player_Object_Interaction>(player, "interactDistance", 3f);
        // A bash while blocking (PRECISION); the sword combo keeps STANDARD.
        B.Add<IAttack_Player_Basic_Melee>(player, "state", Player_Controller.State.GROUNDED, "movementMode1", Mode.PRECISION,
            "movementMode2", Mode.PRECISION, "attackMask", (LayerMask)Layers.Mask(Layers.Enemy), "range", 3f, "duration", 0.6f,
            "attackEffect", Effect("BashEffect"));
        // The input line "10 Alpha1" holds this key for 10 frames.
        B.Add<Crown_Throw>(player, "CrownThrowEffect", CrownThrowEffect(), "key", KeyCode.Alpha1);
        // The light is a root object, not a child of LightPoint, and it is given LightPoint as the
        // target it follows.
        B.Add<Ref_PlayerOtherPrefabs>(player, "light", PlayerLight(Child("LightPoint", t, new Vector3(0.5f, 2.2f, -0.5f))));
        var newPieces = ScriptableObject.CreateInstance<ModelPieces_SO>();
        // The replacements: HEAD gets Helmet and TORSO gets Armor.
        newPieces.models = new[] { new Model { type = Piece.HEAD, skinnedMeshRenderer = Skin("Helmet") }, new Model { type = Piece.TORSO, skinnedMeshRenderer = Skin("Armor") } };
        B.Add<Ref_PlayerModelPiece>(player, "meshRenderers", pieces, "rootBone", root, "newPieces", newPieces);
        // The Gauntlet prefab is paired with the model's left-hand piece and the shared root bone.
        B.Add<HandSwapTest>(player, "skinnedMeshRendererPrefab", Skin("Gauntlet"), "originalSkinnedMeshRenderer", pieces[(int)Piece.LEFT_HAND], "rootbone", root);
        B.Add<Camera_Ref>(player, "followCamera", followCamera, "AimingCamera", aimingCamera);

        // A root object placed 20 m along world +z from the follow target's position at build
        // time.
        GameObject aim = B.Object("Aim_Target", follow.transform.position + 20 * Vector3.forward);
        // The raycast starts from the follow target, up to 20 m. Its mask leaves out the Player
        // and Character layers.
        B.Add<Raycast_Placement>(follow, "direction", Raycast_Placement.Direction.Forward, "Origin", follow, "TargetToMove", aim,
            "maxDistance", 20f, "raycastMask", (LayerMask)Layers.Mask(Layers.Ground, Layers.Enemy, Layers.Default));
        return player;
    }

    /// <summary>The state-machine character, a little above a 6x2x6 platform whose top is at platformTop; on its
    /// own layer, which the enemies' detection leaves out.</summary>
    public static GameObject Character(Vector3 platformTop)
    {
        // The platform's centre is 1 below platformTop and it is 2 high, so its top is at
        // platformTop. For (-30,2,-30) it spans y 0 to 2.
        B.Block("Platform", platformTop + Vector3.down, new Vector3(6, 2, 6));
        // The character starts 0.5 above the platform top. Its children made with Child take its
        // Character layer.
        GameObject character = B.Object("Character", platformTop + 0.5f * Vector3.up, null, Layers.Character);
        B.Add<Player_Input>(character);
        B.Add<CharacterController>(character, "center", Vector3.up, "radius", 0.4f, "height", 2f);
        GameObject follow = Child("CameraFollowTarget", character.transform, new Vector3(0, 1.6f, 0));
        // Program.Screen prints this component's currentState name after the character's position.
        B.Add<PlayerState_Context>(character, "cameraFollowTarget", follow, "dodgeDuration", 0.5f, "rotationSpeed", 90f);
        return character;
    }

    /// <summary>The light floating over the player's shoulder: it absorbs the light of defeated enemies.</summary>
    static GameObject PlayerLight(GameObject followPoint)
    {
        GameObject go = B.Object("Player_Light", followPoint.transform.position);
        // Starts at 15, within the 0.1 to 30 range that Light_Intensity_Control is given below.
        Light light = B.Add<Light>(go, "intensity", 15f);
        B.Add<Light_Bob_And_Follow>(go, "bobAmplitude", 0.15f, "frequency", 0.5f, "followLerpSpeed", 4f, "followTarget", followPoint);
        // The same light component is handed to the intensity control.
        B.Add<Light_Intensity_Control>(go, "maxLightIntensity", 30f, "minLightIntensity", 0.1f, "lightIntensityGainPerCollision", 0.5f, "light", light);
        ParticleSystem particles = B.Add<ParticleSystem>(go);
        ParticleSystem hit = B.Add<ParticleSystem>(Child("HitEffect", go.transform, Vector3.zero));
        B.Add<Player_Light_Absorb_Particle_Control>(go, "particleSystem", particles, "hitEffect", hit);
        return go;
    }

    /// <summary>The Attack_SO_Holder asset Resources.Load finds: the sword combo and the crossbow.</summary>
    static void AttackHolder()
    {
        var attacks = ScriptableObject.CreateInstance<AttackDictionary_SO>();
        // Two attack entries, both held at the right hand. The weapons are mirrored on the back:
        // the sword at x 0.15 tilted 45 and the crossbow at x -0.15 tilted -45. Only the crossbow
        // sets rigArms.
        Host.Set(attacks, "Attacks", new List<AttackStructListItem>
        {
            new AttackStructListItem { ID = PlayerAttack.ComboAttack, iAttackGameObject = ComboAttack(), bodyLocation = Location.RightHand,
                weaponGameObject = Weapon("Sword", new Vector3(0, 0, 0.9f), new Vector3(0.15f, 0, -0.1f), 45), animationList = new List<AnimationClip>() },
            new AttackStructListItem { ID = PlayerAttack.CrossbowAttack, iAttackGameObject = CrossbowAttack(), bodyLocation = Location.RightHand,
                weaponGameObject = Weapon("Crossbow", new Vector3(0, 0.05f, 0.4f), new Vector3(-0.15f, 0, -0.1f), -45), rigArms = true,
                animationList = new List<AnimationClip>() },
        });
        GameObject holder = Asset("Attack_SO_Holder");
        // The dictionary is complete before it is stored in the holder and the holder becomes an
        // asset. The asset Host.Prefab returns isn't kept.
        B.Add<Attack_SO_HOLDER>(holder, "KingAttacks", attacks);
        Host.Prefab(holder);
    }

    static GameObject ComboAttack()
    {
        GameObject holder = Asset("ComboAttack");
        // Kinematic, so the hurt box's trigger messages reach the combo script.
        B.Add<Rigidbody>(holder, "isKinematic", true, "useGravity", false);
        // The combo is offered only while GROUNDED and in STANDARD mode.
        B.Add<IAttack_Player_Melee_Combo>(holder, "states", new[] { Player_Controller.State.GROUNDED }, "movementModes", new[] { Mode.STANDARD },
            "attackMask", (LayerMask)Layers.Mask(Layers.Enemy), "attackMoveSpeed", 1f, "comboResetTime", 0.6f, "attackEffect", Effect("SlashEffect"),
            "attacks", new[] { Step("Slash", 1f, 0.5f, 30, 4), Step("Backslash", 0.8f, 0.5f, -30, 4), Step("Spin", 1.5f, 0.75f, 90, 8) });
        return Host.Prefab(holder);
    }

    /// <summary>
    /// The clip is built in code with only a name and a length. hitMask is Layers.Mask(8), which is
    /// 1 &lt;&lt; 8 = 256.
    /// </summary>
    static IAttack_Player_Melee_Combo.AttackStruct Step(string clip, float clipLength, float duration, float arcAngle, float damage) => new()
    {
        animationClip = new AnimationClip { name = clip, length = clipLength }, duration = duration,
        armLayer = Player_Animator.AnimationArmLayer.MELEE, legLayer = Player_Animator.AnimationLegLayer.DEPENDENT,
        arcAngle = arcAngle, rotationSpeed = 720, damage = damage, windUpThreshold = 0.3f, activeThreshold = 0.6f,
        attackEffectOffset = new Vector3(0, 1, 1.2f), hitBoxDimensions = new Vector3(2, 1.5f, 2), hitMask = Layers.Mask(Layers.Enemy)
    };

    static GameObject CrossbowAttack()
    {
        // The bolt is built whole, then made a prefab inside the call below, before the attack
        // holder that fires it.
        GameObject bolt = Asset("Bolt", Layers.Projectile);
        B.Add<Rigidbody>(bolt, "useGravity", false);
        // It doesn't hit its shooter.
        B.Box(bolt, new Vector3(0.1f, 0.1f, 0.5f)).excludeLayers = Layers.Mask(Layers.Player);
        // At 25 a second over a 3 s lifetime, the bolt can travel up to 75 m.
        B.Add<Simple_Projectile>(bolt, "speed", 25f, "projectileLifetime", 3f);
        B.Add<ColliderDamage>(bolt, "collisionType", 1 /* STICK */, "damage", 6f);
        GameObject holder = Asset("CrossbowAttack");
        // With a 0.5 s attack and a release percent of 0.2, the bolt leaves about 0.1 s in.
        B.Add<IAttack_Player_Basic_Ranged>(holder, "attackDuration", 0.5f, "projectile", Host.Prefab(bolt), "projectileReleasePercent", 0.2f, "lifeTime", 3f);
        return Host.Prefab(holder);
    }

    /// <summary>A weapon graphic: its first child is the fire point; stored on the back.</summary>
    static GameObject Weapon(string name, Vector3 firePoint, Vector3 backOffset, float backTilt)
    {
        GameObject weapon = Asset(name);
        // FirePoint must stay the first child made here, since the weapon's fire point is its
        // first child.
        Child("FirePoint", weapon.transform, firePoint);
        // Stored on the Back body location, with the given offset and a z tilt; behaviorsToDisable
        // is empty.
        B.Add<Weapon_Storage>(weapon, "storedLocation", Location.Back, "offsetOnBodyLocation", backOffset,
            "offsetOnBodyRotations", new Vector3(0, 0, backTilt), "behaviorsToDisable", new MonoBehaviour[0]);
        return Host.Prefab(weapon);
    }

    /// <summary>The crown flies out in front of the player along its path and back.</summary>
    static GameObject CrownThrowEffect()
    {
        GameObject effect = Asset("CrownThrow");
        B.Add<FollowTarget>(effect);
        // The path goes out from (0,1.2,0.6) to z 8 and returns to its start. The crown below
        // starts on the path's first point.
        var path = B.Add<PathCreator>(effect, "points", new[] { new Vector3(0, 1.2f, 0.6f), new Vector3(0, 1.2f, 8), new Vector3(0, 1.2f, 0.6f) });
        // EndOfPathInstruction.Stop is passed, together with the creator whose three points are
        // set above.
        B.Add<Crown_Path_Follow_And_Return>(Child("Crown", effect.transform, new Vector3(0, 1.2f, 0.6f)), "speed", 12f, "rotationSpeed", 720f,
            "pathCreator", path, "endOfPathInstruction", EndOfPathInstruction.Stop);
        return Host.Prefab(effect);
    }

    static GameObject Effect(string name)
    {
        GameObject effect = Asset(name);
        // Used for the bash and slash effects: an asset holding only a VisualEffect.
        B.Add<VisualEffect>(effect);
        return Host.Prefab(effect);
    }

    /// <summary>
    /// The renderer is added to the object Host.Prefab returns, and the renderer, not the object,
    /// is what this method returns.
    /// </summary>
    static SkinnedMeshRenderer Skin(string name) => B.Add<SkinnedMeshRenderer>(Host.Prefab(Asset(name)));

    /// <summary>The root of a prefab-to-be: built whole, then made an asset with Host.Prefab.</summary>
    static GameObject Asset(string name, int layer = 0) => B.Object(name, Vector3.zero, null, layer);

    /// <summary>
    /// Child passes the world point parent.TransformPoint(local). Build.Object parents the new
    /// object and then sets that world position, so it ends up at local from the parent. It also
    /// takes the parent's layer: a bone under the player's model is on the Player layer.
    /// </summary>
    static GameObject Child(string name, Transform parent, Vector3 local) => B.Object(name, parent.TransformPoint(local), parent, parent.gameObject.layer);
}
