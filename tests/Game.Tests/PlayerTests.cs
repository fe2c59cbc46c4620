/*
 * Checks the player's moves in the Sewer scene by feeding frame-by-frame input and reading back
 * the motion, animator, weapons and enemy health. Every test first reloads the scene through
 * Play.Scene, so state from an earlier test does not carry over. Each Play.Input string starts
 * with a count of frames, and the frame counts between asserts set where each timed window starts
 * and ends. The properties below look objects up again on every access, so they always point at
 * the scene loaded last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using Xunit;
using Mode = Player_Controller.MovementMode;

/// <summary>The player in the Sewer scene, driven by typed input.</summary>
public class PlayerTests
{
    /// <summary>
    /// Play.Find throws if no object has this name, so a missing Player fails the test right here.
    /// </summary>
    static GameObject Player => Play.Find("Player");
    static Player_Controller Controller => Player.GetComponent<Player_Controller>();
    static CharacterController Body => Player.GetComponent<CharacterController>();
    static Animator Anim => Player.GetComponentInChildren<Animator>();
    static Transform FollowTarget => Play.Find<Raycast_Placement>().transform;
    /// <summary>
    /// Reads the enemy's health bar as the x scale of its first child. Full health is 1, and each
    /// sword hit below takes 0.2 off it.
    /// </summary>
    static float Bar => Play.Find("RoomEnemy").GetComponentInChildren<HealthBar>().transform.GetChild(0).localScale.x;
    /// <summary>
    /// A weapon is spawned as a "(Clone)" object under its attachment point, so the clone's parent
    /// shows whether the weapon sits in the hand or on the back.
    /// </summary>
    static Transform Held(string weapon) => Play.Find(weapon + "(Clone)").transform.parent;

    /// <summary>The room enemy walks to its first patrol waypoint, then idles 3 s: puts the player distance in
    /// front of its body, facing it.</summary>
    static Transform InFrontOfRoomEnemy(float distance)
    {
        // Running 90 idle frames gives the enemy time to reach its waypoint before the player is
        // placed.
        Play.Input("90");
        Transform body = Play.Find("RoomEnemy").GetComponentInChildren<ColliderHealth>().transform;
        // Sets the player on the enemy's -z side. The player faces +z by default, so this puts the
        // enemy straight ahead.
        Player.transform.position = new Vector3(body.position.x, 0, body.position.z - distance);
        return body;
    }

    [Fact]
    public void WASD_walks_shift_sprints_and_the_body_turns_with_the_camera_yaw_pitch_clamped()
    {
        Play.Scene("Sewer");
        // S walks backward, so walk speed 4 shows up as -4 on the z axis. Sprinting doubles it to
        // -8.
        Play.Input("30 S");
        Assert.Equal(-4f, Body.velocity.z, 2);
        Play.Input("30 S LeftShift");
        Assert.Equal(-8f, Body.velocity.z, 2);
        Assert.InRange(Player.transform.position.z, -6f, -4.5f);
        // The pitch settles at exactly 40 even though the mouse keeps moving for 30 frames, which
        // shows the clamp.
        Play.Input("30 mouse 2 -5");
        Assert.InRange(FollowTarget.eulerAngles.y, 89f, 91f);
        Assert.InRange(Player.transform.eulerAngles.y, 84f, 91f);
        Assert.Equal(40f, FollowTarget.eulerAngles.x, 1);
    }

    [Fact]
    public void Space_jumps_up_and_lands_with_the_Jumping_parameter_on_then_off()
    {
        Play.Scene("Sewer");
        // Idle frames before the jump let the player settle on the ground first.
        Play.Input("5");
        Play.Input("1 Space");
        Assert.True(Anim.GetBool("Jumping"));
        // After 16 frames since the press the player is still going up, above 0.9. The next 40
        // frames bring it back to y = 0.
        Play.Input("15 Space");
        Assert.True(Player.transform.position.y > 0.9f);
        Play.Input("40");
        Assert.Equal(0f, Player.transform.position.y, 3);
        Assert.False(Anim.GetBool("Jumping"));
    }

    [Fact]
    public void Blocking_is_PRECISION_at_block_speed_and_space_rolls_for_the_dodge_time()
    {
        Play.Scene("Sewer");
        Play.Input("5 Mouse1");
        Assert.Equal(Mode.PRECISION, Controller.movementMode);
        // While blocking, backward walking is capped at block speed 2, not walk speed 4.
        Play.Input("30 Mouse1 S");
        Assert.Equal(-2f, Body.velocity.z, 2);
        // A roll started on this frame is still going 20 frames later at speed 10. Ten more frames
        // after that, it has ended and the player is blocking again.
        Play.Input("1 Mouse1 S Space");
        Play.Input("20 Mouse1 S");
        Assert.Equal(Mode.DODGING, Controller.movementMode);
        Assert.Equal(-10f, Body.velocity.z, 2);
        Play.Input("10 Mouse1");
        Assert.Equal(Mode.PRECISION, Controller.movementMode);

        // With no movement keys the roll keeps the body's facing.
        Play.Input("30 Mouse1 mouse 3 0");
        float facing = Player.transform.eulerAngles.y;
        // The camera turned during the block but the body was never moved, so a roll with no keys
        // must keep this facing and not follow the camera.
        Play.Input("1 Mouse1 Space");
        Assert.Equal(Mode.DODGING, Controller.movementMode);
        Assert.Equal(facing, Player.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void Sword_starts_in_the_right_hand_crossbow_on_the_back_and_X_swaps_them_after_swapDelay()
    {
        Play.Scene("Sewer");
        Play.Input("1");
        Transform hand = Play.Find("RightHand").transform, back = Play.Find("Back").transform;
        Assert.Equal(hand, Held("Sword"));
        Assert.Equal(back, Held("Crossbow"));
        Assert.IsType<IAttack_Player_Melee_Combo>(Controller.currentAttack);
        Play.Input("1 X");
        // Ten frames after X the crossbow is still on the back, because swapDelay has not passed
        // yet. By 40 frames the swap is done.
        Play.Input("10");
        Assert.Equal(back, Held("Crossbow"));
        Play.Input("30");
        Assert.Equal(hand, Held("Crossbow"));
        Assert.Equal(back, Held("Sword"));
        Assert.IsType<IAttack_Player_Basic_Ranged>(Controller.currentAttack);

        // Swapped during a sword swing, the player walks at its walk cap again, not at the swing's.
        Play.Scene("Sewer");
        Play.Input("1 Mouse0");
        // The swap starts in the middle of a sword swing. The W check afterwards catches a swing
        // speed cap that stays in force after the swap.
        Play.Input("1 X");
        Play.Input("60");
        Play.Input("30 W");
        Assert.Equal(4f, Body.velocity.z, 2);
    }

    [Fact]
    public void Sword_combo_winds_up_then_its_hurt_box_damages_the_enemy_and_the_next_click_is_the_next_step()
    {
        Play.Scene("Sewer");
        InFrontOfRoomEnemy(2f);
        var combo = Play.Find<IAttack_Player_Melee_Combo>();
        Play.Input("1 Mouse0");
        Assert.Equal(Mode.ATTACKING, Controller.movementMode);
        // The swing is still winding up after 5 frames, so no damage has landed and the bar is
        // still 1.
        Play.Input("5");
        Assert.Equal(1f, Bar);
        Play.Input("30");
        Assert.Equal(0.8f, Bar, 3);
        Assert.Equal(Mode.STANDARD, Controller.movementMode);
        Assert.Equal(1, combo.GetComboNumber());
        // A second click after the first step gives combo step 1, which takes the bar from 0.8 to
        // 0.6.
        Play.Input("1 Mouse0");
        Assert.Equal(1, Anim.GetInteger("Combo Number"));
        Play.Input("35");
        Assert.Equal(0.6f, Bar, 3);
    }

    [Fact]
    public void Crossbow_aims_while_blocking_and_its_bolt_flies_from_the_fire_point_and_damages_the_enemy()
    {
        Play.Scene("Sewer");
        Play.Input("1 X");
        // The 90 frames spent in this helper also give the X swap time to finish, so the crossbow
        // is in hand when aiming starts.
        Transform body = InFrontOfRoomEnemy(4f);
        Play.Input("5 Mouse1");
        Assert.False(Camera_Ref.Follow_Camera.activeSelf);
        Assert.True(Camera_Ref.Aiming_Camera.activeSelf);
        Play.Input("1 Mouse1 Mouse0");
        Play.Input("8 Mouse1");
        Transform bolt = Play.Find<Simple_Projectile>().transform;
        // Eight frames after firing, the bolt is 0.8 to 2.5 units in front of the player along +z,
        // so it has left from the fire point.
        Assert.InRange(bolt.position.z - Player.transform.position.z, 0.8f, 2.5f);
        Play.Input("20 Mouse1");
        Assert.Equal(0.7f, Bar, 3);
        // One bolt takes 0.3 off the bar. The bolt stays behind as a child of the enemy's body.
        Assert.Equal(body, bolt.parent);
        Play.Input("1");
        Assert.True(Camera_Ref.Follow_Camera.activeSelf);
        Assert.False(Camera_Ref.Aiming_Camera.activeSelf);

        // A second bolt stuns it, knocked away from the shooter; with no target it patrols after.
        var enemy = body.GetComponentInParent<Master_Enemy_StateMachine>();
        float before = body.position.z;
        // A second bolt would take the bar down to 0.4. Here the test only looks at the stun and
        // the knockback toward +z, away from the shooter.
        Play.Input("5 Mouse1");
        Play.Input("1 Mouse1 Mouse0");
        Play.Input("20 Mouse1");
        Assert.Equal(Master_Enemy_StateMachine.State.Stunned, enemy.GetState());
        Play.Input("60");
        Assert.True(body.position.z > before + 2f);
        Play.Input("10");
        Assert.Equal(Master_Enemy_StateMachine.State.Patrol, enemy.GetState());
    }

    [Fact]
    public void Basic_melee_while_blocking_spawns_its_effect_in_front_and_its_ray_hits_the_enemy()
    {
        Play.Scene("Sewer");
        InFrontOfRoomEnemy(2.5f);
        // Console.Out is a single setting for the whole process, and that is why Play.cs turns off
        // parallel tests. The finally block puts it back even when an assert fails.
        TextWriter stdout = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Play.Input("5 Mouse1");
            Play.Input("1 Mouse1 Mouse0");
            Assert.Equal(Play.Find("InFront").transform, Play.Find("BashEffect(Clone)").transform.parent);
            Assert.DoesNotContain("Attack Hit", log.ToString());
            // The "Attack Hit" line is not written on the click frame. It appears within the next
            // 20 frames, when the ray reaches the enemy's body.
            Play.Input("20 Mouse1");
            Assert.Contains("Attack Hit RoomEnemyBody", log.ToString());
            Play.Input("20 Mouse1");
            Assert.DoesNotContain(Host.Objects, go => go.name == "BashEffect(Clone)");
        }
        finally { Console.SetOut(stdout); }
    }

    [Fact]
    public void Crown_throw_flies_out_along_its_path_and_back_and_is_removed_at_the_end()
    {
        Play.Scene("Sewer");
        Play.Input("1 Alpha1");
        Assert.Equal(Player.transform, Play.Find<FollowTarget>().target);
        float farthest = 0, last = 0;
        var turns = new List<Quaternion>();
        // The limit of 120 frames stops the loop if the crown is never removed. In that case the
        // Assert.Empty below fails instead of the test hanging. Indexing turns[40] needs at least
        // 41 frames of flight.
        for (int i = 0; i < 120 && Play.All<Crown_Path_Follow_And_Return>().Any(); i++)
        {
            Transform crown = Play.Find<Crown_Path_Follow_And_Return>().transform;
            last = crown.position.z;
            turns.Add(crown.rotation);
            farthest = Math.Max(farthest, last);
            Play.Input("1");
        }
        Assert.InRange(farthest, 7.5f, 8.01f);
        // The spin turns a whole turn each 30 frames: 30 frames on, the way back faces half a turn from the way out.
        Assert.Equal(180f, Quaternion.Angle(turns[10], turns[40]), 1);
        // The last position recorded is from the frame before the crown was removed, 0.5 to 1 unit
        // out from where the player stands.
        Assert.InRange(last, 0.5f, 1f);
        Assert.Empty(Play.All<Crown_Path_Follow_And_Return>());
        Assert.Empty(Play.All<FollowTarget>());
    }

    [Fact]
    public void State_machine_character_falls_lands_walks_sprints_jumps_dodges_and_falls_off_the_ledge()
    {
        Play.Scene("Sewer");
        var character = Play.Find<PlayerState_Context>();
        // PlayerState_Context is a separate character with its own states, and it starts in the
        // air.
        Assert.Equal("Falling", character.currentState.name);
        Play.Input("20");
        Assert.Equal("Grounded", character.currentState.name);
        // It lands on a ledge at y = 2. Walking forward later takes it off the ledge, down to y =
        // 0.
        Assert.Equal(2f, character.transform.position.y, 3);
        Assert.Equal(character.maxWalkSpeed, character.currentMaxSpeed);
        Play.Input("5 LeftShift");
        Assert.Equal(character.maxSprintSpeed, character.currentMaxSpeed);
        Play.Input("1 Space");
        Assert.Equal("Jumping", character.currentState.name);
        Play.Input("40");
        Assert.Equal("Grounded", character.currentState.name);
        // For this character Mouse1 starts a dodge, while on Player_Controller it blocks.
        Play.Input("1 Mouse1");
        Assert.Equal("Dodging", character.currentState.name);
        Play.Input("40");
        Assert.Equal("Grounded", character.currentState.name);
        var seen = new List<string>();
        for (int i = 0; i < 90; i++)
        {
            Play.Input("1 W");
            seen.Add(character.currentState.name);
        }
        Assert.Contains("Falling", seen);
        Assert.Equal("Grounded", seen.Last());
        Assert.Equal(0f, character.transform.position.y, 3);
    }

    [Fact]
    public void The_state_machine_character_rolls_the_way_it_was_moving_whichever_way_it_faces()
    {
        Play.Scene("Sewer");
        var character = Play.Find<PlayerState_Context>().transform;
        Play.Input("20");
        // The mouse turns the character before it moves. Comparing the roll with the facing then
        // tests direction after a turn.
        Play.Input("40 mouse 1 0");
        Play.Input("10 W");
        Vector3 forward = character.forward, start = character.position;
        Play.Input("1 Mouse1");
        Play.Input("20");
        Vector3 roll = character.position - start;
        // Only the horizontal part of the roll is compared, within 5° of the facing at the start
        // of the roll.
        Assert.True(Vector3.Angle(forward, new Vector3(roll.x, 0, roll.z)) < 5f);
    }

    [Fact]
    public void Player_animator_gets_velocity_attack_combo_dodge_swap_layers_speed_multipliers_and_rigged_arms()
    {
        Play.Scene("Sewer");
        Play.Input("1");
        Animator anim = Anim;
        RigBuilder rig = Player.GetComponentInChildren<RigBuilder>();
        Assert.Equal(2f, anim.GetFloat("Combo 1 Multiplier"), 3);
        Assert.Equal(1.6f, anim.GetFloat("Combo 2 Multiplier"), 3);
        // Layer 3 is fully on while the sword is held and layer 4 is off. Both are swapped when
        // the crossbow is held, and then the arm rig is enabled too.
        Assert.Equal(1f, anim.GetLayerWeight(3));
        Assert.Equal(0f, anim.GetLayerWeight(4));
        Assert.False(rig.enabled);
        Play.Input("30 S");
        Assert.Equal(-1f, anim.GetFloat("Velocity Z"), 2);
        Play.Input("20");
        Play.Input("1 Mouse0");
        Assert.True(anim.GetBool("Attack"));
        Assert.Equal(0, anim.GetInteger("Combo Number"));
        Assert.Equal(1f, anim.GetLayerWeight(2));
        Assert.Equal(0f, anim.GetLayerWeight(1));
        // Holding Mouse1 for 40 frames lets the attack finish before the roll, so the roll is not
        // blocked by it.
        Play.Input("40 Mouse1");
        Play.Input("1 Mouse1 Space");
        Assert.True(anim.GetBool("Dodge Roll"));
        Assert.Equal(0f, anim.GetLayerWeight(3));
        Play.Input("30 Mouse1");
        Assert.Equal(1f, anim.GetLayerWeight(3));
        Play.Input("1 X");
        Assert.True(anim.GetBool("Swap Weapon"));
        Play.Input("40");
        Assert.Equal(1f, anim.GetLayerWeight(4));
        Assert.Equal(0f, anim.GetLayerWeight(3));
        Assert.True(rig.enabled);
    }

    [Fact]
    public void Model_pieces_are_swapped_onto_the_skeleton_and_the_hand_swap_keeps_the_bones()
    {
        Play.Scene("Sewer");
        Play.Input("1");
        // Each tuple holds the original piece, the prefab swapped in for it, and where the clone
        // is expected to sit. The left hand's clone sits under Player, not under Model.
        foreach (var (piece, swapped, parent) in new[] { ("HEAD", "Helmet", "Model"), ("TORSO", "Armor", "Model"), ("LEFT_HAND", "Gauntlet", "Player") })
        {
            GameObject original = Play.Find(piece);
            var skin = Play.Find(swapped + "(Clone)").GetComponent<SkinnedMeshRenderer>();
            Assert.False(original.activeSelf);
            // Assert.Same requires the same bones array object, not just equal contents.
            Assert.Same(original.GetComponent<SkinnedMeshRenderer>().bones, skin.bones);
            Assert.Equal(original.GetComponent<SkinnedMeshRenderer>().rootBone, skin.rootBone);
            Assert.Equal(Play.Find(parent).transform, skin.transform.parent);
        }
        Assert.True(Play.Find("LEGS").activeSelf);
    }

    // The rules the player's moves rest on.

    [Fact]
    public void Combo_continues_while_the_button_is_held_and_resets_to_the_first_step_after_comboResetTime()
    {
        Play.Scene("Sewer");
        Play.Input("1");
        var combo = Play.Find<IAttack_Player_Melee_Combo>();
        Play.Input("1 Mouse0");
        // Holding Mouse0 keeps the combo going, so after 35 frames step 1 is already running and
        // the player is still attacking.
        Play.Input("34 Mouse0");
        Assert.Equal(1, combo.GetComboNumber());
        Assert.Equal(Mode.ATTACKING, Controller.movementMode);
        // After the button is let go, the held step runs on to 2. Another 40 idle frames exceed
        // comboResetTime and reset the count to 0.
        Play.Input("30");
        Assert.Equal(2, combo.GetComboNumber());
        Play.Input("40");
        Assert.Equal(0, combo.GetComboNumber());
        Play.Input("1 Mouse0");
        Assert.Equal(0, Anim.GetInteger("Combo Number"));
    }

    [Fact]
    public void Space_in_the_air_does_not_jump_again()
    {
        Play.Scene("Sewer");
        Play.Input("5");
        float top = 0;
        // The one frame without Space makes a new press while the player is in the air. A top
        // below 1.3 shows that the press gave no second jump.
        foreach (string frame in Enumerable.Repeat("1 Space", 11).Append("1").Concat(Enumerable.Repeat("1 Space", 40)))
        {
            Play.Input(frame);
            top = Math.Max(top, Player.transform.position.y);
        }
        Assert.InRange(top, 0.5f, 1.3f);
        Assert.Equal(0f, Player.transform.position.y, 3);
    }

    [Fact]
    public void X_during_a_swap_is_ignored_and_works_again_once_the_swap_is_done()
    {
        Play.Scene("Sewer");
        Play.Input("1");
        Transform hand = Play.Find("RightHand").transform;
        Play.Input("1 X");
        Play.Input("5");
        // This X comes 6 frames into the swap. If it were not ignored, the sword would end up back
        // in the hand.
        Play.Input("1 X");
        Play.Input("40");
        Assert.Equal(hand, Held("Crossbow"));
        Play.Input("1 X");
        Play.Input("40");
        Assert.Equal(hand, Held("Sword"));
    }

    [Fact]
    public void Blocking_caps_a_sprint_at_the_block_sprint_speed_until_the_block_ends()
    {
        Play.Scene("Sewer");
        Play.Input("30 S LeftShift");
        Assert.Equal(-8f, Body.velocity.z, 2);
        // Blocking cuts a sprint from 8 down to 3, and letting go of the block brings the speed
        // back to 8.
        Play.Input("30 S LeftShift Mouse1");
        Assert.Equal(-3f, Body.velocity.z, 2);
        Play.Input("30 S LeftShift");
        Assert.Equal(-8f, Body.velocity.z, 2);
    }
}
