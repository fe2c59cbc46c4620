/*
 * Tests cover level systems in the Sewer scene: opening the door with E and what the opening sets
 * off, the player light as both a cost and a reward for kills, the camera references and the
 * objects that follow them, and a Stats asset's lookups. Each test loads the scene with
 * Play.Scene, steps it with Play.Input and reads components found by name or type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void E_facing_the_door_opens_it_once_and_after_its_delay_the_room_lights_up_at_the_player_lights_cost_and_its_enemy_fights()
    {
        Play.Scene("Sewer");
        var playerLight = Play.Find("Player_Light").GetComponent<Light>();
        var roomEnemy = Play.Find("RoomEnemy").GetComponent<Master_Enemy_StateMachine>();
        // Pressed from the start position within the first steps, the door's Open flag is set at
        // once.
        Play.Input("5 E");
        Assert.True(Play.Find("Door").GetComponent<Animator>().GetBool("Open"));
        // 50 steps on, neither the light cost nor the enemy has happened; by 60 the light has
        // dropped from 15 to 13 and the room enemy fights.
        Play.Input("50");
        Assert.Equal(15, playerLight.intensity);
        Assert.Equal(Master_Enemy_StateMachine.State.Patrol, roomEnemy.GetState());

        Play.Input("10");
        Assert.Equal(13, playerLight.intensity, 3);
        Assert.Equal(Master_Enemy_StateMachine.State.Fight, roomEnemy.GetState());
        // The room lights are still dark when the enemy wakes, and each is lit to 5 after 70 more
        // steps.
        Assert.All(Play.All<RoomLight>(), light => Assert.Equal(0, light.GetComponent<Light>().intensity));
        Play.Input("70");
        Assert.All(Play.All<RoomLight>(), light => Assert.Equal(5, light.GetComponent<Light>().intensity));

        // A second E and 90 steps leave the light at 13, so the door's cost is taken only once.
        Play.Input("5 E");
        Play.Input("90");
        Assert.Equal(13, playerLight.intensity, 3);
    }

    [Fact]
    public void A_door_past_interactDistance_stays_shut()
    {
        Play.Scene("Sewer");
        // From here the door stays shut and the light keeps its starting 15.
        Play.Find("Player").transform.position = new Vector3(0, 0, -1);
        Play.Input("5 E");
        Play.Input("90");
        Assert.False(Play.Find("Door").GetComponent<Animator>().GetBool("Open"));
        Assert.Equal(15, Play.Find("Player_Light").GetComponent<Light>().intensity);
    }

    [Fact]
    public void A_killed_enemy_sends_a_quarter_of_its_max_health_as_light_to_the_player_light_kept_under_its_max()
    {
        // Loaded again: the first load's light is gone and must not hear the deaths.
        Play.Scene("Sewer");
        Play.Input("1");
        Play.Scene("Sewer");
        Play.Input("1");
        var light = Play.Find("Player_Light").GetComponent<Light>();
        var bodies = Play.All<Master_Enemy_StateMachine>().Select(e => e.GetComponentInChildren<ColliderHealth>()).ToList();
        // Killing the first enemy raises the light from 15 to 17.5, a gain of 2.5 from this enemy.
        bodies[0].Damage(20, Vector3.forward);
        Play.Input("300");
        Assert.Equal(17.5f, light.intensity, 3);

        // Killing the rest would push the light past its cap; the intensity stops at exactly 30.
        foreach (var body in bodies.Skip(1)) body.Damage(20, Vector3.forward);
        Play.Input("400");
        Assert.Equal(30, light.intensity);
    }

    [Fact]
    public void Cameras_are_published_and_the_look_at_object_the_bobbing_light_and_the_aim_target_follow_them()
    {
        Play.Scene("Sewer");
        Play.Input("1");
        // Camera_Ref's statics hold the very objects of this load.
        Assert.Same(Play.Find("FollowCamera"), Camera_Ref.Follow_Camera);
        Assert.Same(Play.Find("AimingCamera"), Camera_Ref.Aiming_Camera);

        // The aim target sits where the ray from the camera target hits, else maxDistance in front of it.
        Transform origin = Play.Find<Raycast_Placement>().Origin.transform, aim = Play.Find("Aim_Target").transform;
        Transform roomEnemy = Play.Find("RoomEnemy").transform;
        // In line ahead: the aim target lands at z 9.5, short of the enemy's centre at 10.
        roomEnemy.position = new Vector3(0, 0, 10);
        Play.Input("1");
        Assert.Equal(9.5f, aim.position.z, 1);
        // Out of line there is no hit, so the target sits 20 ahead of the origin, within 0.01.
        roomEnemy.position = new Vector3(10, 0, 10);
        Play.Input("1");
        Assert.True(Vector3.Distance(origin.position + origin.forward * 20, aim.position) < 0.01f);
        roomEnemy.position = new Vector3(0, 0, 10);
        // With raycasting off it also sits 20 ahead, although the enemy is back in line.
        Play.Find<Raycast_Placement>().useRaycast = false;
        Play.Input("1");
        Assert.True(Vector3.Distance(origin.position + origin.forward * 20, aim.position) < 0.01f);

        // The player light follows its point and bobs a full swing within a couple of seconds.
        var heights = new List<float>();
        // Samples the light's height for 120 steps; max minus min must exceed 0.15.
        for (int i = 0; i < 120; i++)
        {
            Play.Input("1");
            heights.Add(Play.Find("Player_Light").transform.position.y);
        }
        Assert.True(heights.Max() - heights.Min() > 0.15f);

        // Aiming with the crossbow turns the follow camera off: the look-at object hides until it is back.
        GameObject lookObject = Play.Find("Look_Object");
        // The look-at object is hidden after the aim press and shown again 5 steps later.
        Play.Input("60 X");
        Play.Input("5 Mouse1");
        Assert.False(lookObject.activeSelf);
        Play.Input("5");
        Assert.True(lookObject.activeSelf);
    }

    [Fact]
    public void A_stats_asset_builds_its_global_and_local_lookups()
    {
        var stats = ScriptableObject.CreateInstance<Stats>();
        // Fills the asset's two lists by field name; Initialize then turns each into a dictionary
        // keyed by stat.
        Host.Set(stats,
            "globalStatsList", new List<StatStruct> { new StatStruct { statKey = Stats.Stat.MaxHealth, value = 100 } },
            "localStatsList", new List<StatStruct> { new StatStruct { statKey = Stats.Stat.Health, value = 40 }, new StatStruct { statKey = Stats.Stat.Strength, value = 3 } });
        stats.Initialize();
        Assert.Equal(100, stats.globalStats[Stats.Stat.MaxHealth]);
        // The local dictionary must hold exactly Health 40 and Strength 3, nothing more.
        Assert.Equal(new Dictionary<Stats.Stat, float> { [Stats.Stat.Health] = 40, [Stats.Stat.Strength] = 3 }, stats.localStats);
    }
}
