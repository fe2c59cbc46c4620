/*
 * Tests drive the Sewer scene's enemies: each test loads the scene with Play.Scene, moves the
 * Player transform into or out of an enemy's detection trigger, steps the game with Play.Input,
 * and checks states, positions, animator parameters, spawned projectiles and health events. The
 * helpers are shared by all tests. Near loads the scene afresh and places the player; Until polls
 * a condition step by step and fails if it never holds; Flat and AngleToPlayer measure on the
 * ground plane, so height, such as a buried burrower's, does not count. The one static event used
 * here is unsubscribed in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using State = Master_Enemy_StateMachine.State;

/// <summary>The Sewer scene's enemies, with the player brought near by moving it.</summary>
public class EnemyTests
{
    /// <summary>
    /// Looked up on every read instead of cached, so after each Play.Scene call it names the latest
    /// load's player rather than an earlier one.
    /// </summary>
    static Transform Player => Play.Find("Player").transform;

    /// <summary>Loads the Sewer, then puts the player at offset from the enemy, inside its detection trigger.</summary>
    static GameObject Near(string enemy, float x, float z)
    {
        Play.Scene("Sewer");
        Play.Input("1");
        GameObject found = Play.Find(enemy);
        // The player keeps the enemy's height and stands x and z away on the ground; Near("Mage",
        // 7.5f, 0) puts it 7.5 east of the mage.
        Player.position = found.transform.position + new Vector3(x, 0, z);
        // One more step, so the move has gone through a game step before the caller asserts
        // anything.
        Play.Input("1");
        return found;
    }

    static State StateOf(GameObject enemy) => enemy.GetComponent<Master_Enemy_StateMachine>().GetState();

    /// <summary>
    /// Heights are dropped before measuring, so a=(3,-2,4) and b=(0,5,0) give 5.
    /// </summary>
    static float Flat(Vector3 a, Vector3 b) => Vector3.Distance(new Vector3(a.x, 0, a.z), new Vector3(b.x, 0, b.z));

    /// <summary>The angle between the enemy's facing and the way to the player, on the ground plane.</summary>
    static float AngleToPlayer(GameObject enemy)
    {
        Vector3 way = Player.position - enemy.transform.position;
        // Only the way to the player is flattened, not the facing, so a tilted enemy reads above
        // 0; with facing (0,0,1) and the player at (1,0,1) relative, the result is 45 degrees.
        return Vector3.Angle(enemy.transform.forward, new Vector3(way.x, 0, way.z));
    }

    static void Until(Func<bool> done, int frames = 900)
    {
        // done is checked before each step, so a condition already true costs no step, and the
        // assert calls it once more, so side effects inside it (max tracking, waypoint collection)
        // run one extra time; after at most frames steps the assert fails if done is still false.
        for (int i = 0; i < frames && !done(); i++) Play.Input("1");
        Assert.True(done());
    }

    /// <summary>
    /// Exact name match over Host.Objects, so spawned copies must be asked for by their "(Clone)"
    /// name, and earlier spawns still present are counted too.
    /// </summary>
    static List<GameObject> Named(string name) => Host.Objects.Where(go => go.name == name).ToList();

    [Fact]
    public void PatrolsAroundItsStart_FightsWhileThePlayerIsInItsTrigger()
    {
        Play.Scene("Sewer");
        GameObject mage = Play.Find("Mage");
        Vector3 start = mage.transform.position;
        // Patrol may stray at most about 3 from the start on x and on z separately, a square
        // rather than a circle, and stays at y 0.
        void AroundStart()
        {
            Vector3 at = mage.transform.position;
            Assert.Equal(0f, at.y, 3);
            Assert.InRange(Mathf.Abs(at.x - start.x), 0f, 3.001f);
            Assert.InRange(Mathf.Abs(at.z - start.z), 0f, 3.001f);
        }
        Play.Input("30");
        Assert.Equal(State.Patrol, StateOf(mage));
        // Vector3's == allows about 1e-5, so this only proves the mage moved more than that.
        Assert.False(mage.transform.position == start);
        AroundStart();

        // 7.5 east of wherever the patrol has taken the mage, inside its trigger.
        Player.position = mage.transform.position + new Vector3(7.5f, 0, 0);
        Play.Input("30");
        Assert.Equal(State.Fight, StateOf(mage));
        Assert.Equal(Player.gameObject, mage.GetComponent<Master_Enemy_StateMachine>().target);
        // Something else passing through its trigger leaves the fight as it was.
        GameObject crate = new GameObject("Crate");
        // A collider with a gravity-free Rigidbody, so it can enter and leave the trigger without
        // falling: moved in, stepped, moved 20 away, stepped again.
        crate.AddComponent<BoxCollider>();
        crate.AddComponent<Rigidbody>().useGravity = false;
        crate.transform.position = mage.transform.position + new Vector3(-3, 1, 0);
        Play.Input("2");
        crate.transform.position += new Vector3(0, 0, 20);
        Play.Input("2");
        Assert.Equal(State.Fight, StateOf(mage));
        Assert.Equal(Player.gameObject, mage.GetComponent<Master_Enemy_StateMachine>().target);

        // The origin lies outside the trigger, and a single step is enough for the mage to drop
        // back to Patrol.
        Player.position = Vector3.zero;
        Play.Input("1");
        Assert.Equal(State.Patrol, StateOf(mage));
        // Where it stood on leaving the fight; after 300 steps it must have patrolled on from
        // there, still inside the square around its start.
        Vector3 left = mage.transform.position;
        Play.Input("300");
        Assert.False(mage.transform.position == left);
        AroundStart();

        // The room enemy ignores the player until its door's opening reaches it.
        var room = Play.Find("RoomEnemy").GetComponent<Master_Enemy_StateMachine>();
        Player.position = room.transform.position + new Vector3(2, 0, 0);
        Play.Input("5");
        Assert.Equal(State.Patrol, room.GetState());
        // Called directly with a null sender instead of through a door; the args name the player
        // it is to fight.
        room.ActivateEnemy(null, new Door.EventArgs_OnDoorOpen { player = Player.gameObject });
        Play.Input("1");
        Assert.Equal(State.Fight, room.GetState());
    }

    [Fact]
    public void MageMovesIntoRange_TurnsToThePlayer_ChargesAndReleasesABolt()
    {
        GameObject mage = Near("Mage", 7.5f, 0);
        var anim = mage.GetComponent<Animator>();
        float fastest = 0;
        // Keeps the highest Speed Percent seen on the way in and stops once the attack trigger is
        // set.
        Until(() =>
        {
            fastest = Mathf.Max(fastest, anim.GetFloat("Speed Percent"));
            return anim.GetBool("Attack Trigger");
        });
        // It ran at full speed, then stood still to attack; the multiplier expected is 508 / 60 /
        // 2, about 4.2333 to four decimals.
        Assert.Equal(1f, fastest, 3);
        Assert.Equal(0f, anim.GetFloat("Speed Percent"));
        Assert.Equal(508 / 60f / 2f, anim.GetFloat("Attack Multiplier"), 4);
        // Precision 2 rounds both sides to two decimals, so roughly 5.495 to 5.505 passes: the
        // mage closed from 7.5 to 5.5.
        Assert.Equal(5.5f, Flat(mage.transform.position, Player.position), 2);
        Assert.InRange(AngleToPlayer(mage), 0f, 0.1f);

        // While charging, the bolt hangs under ChargingPoint; 62 steps later it is unparented and
        // flies along the mage's facing at 12, compared with the tolerant ==.
        GameObject bolt = Play.Find("MageBolt(Clone)");
        Assert.Equal("ChargingPoint", bolt.transform.parent.name);
        Play.Input("62");
        Assert.Null(bolt.transform.parent);
        Assert.True(bolt.GetComponent<Rigidbody>().velocity == mage.transform.forward * 12f);
    }

    [Fact]
    public void BurrowerHides_DigsOutFacingThePlayer_Shoots_RunsOff_HidesAgain()
    {
        GameObject burrower = Near("Burrower", 5, 0);
        Transform at = burrower.transform;
        var anim = burrower.GetComponentInChildren<Animator>();
        GameObject bar = burrower.GetComponentInChildren<HealthBar>().gameObject;
        // Set straight after Near, before any wait; the burrower then sinks to at least 2 under
        // and hides its bar.
        Assert.True(anim.GetBool("Dig Trigger"));
        Until(() => at.position.y <= -2f);
        Assert.False(bar.activeSelf);

        // Rising back above -2 is the dig-out: the two triggers swap, and it already faces the
        // player.
        Until(() => at.position.y > -2f);
        Assert.True(anim.GetBool("Dig Out Trigger"));
        Assert.False(anim.GetBool("Dig Trigger"));
        Assert.InRange(AngleToPlayer(burrower), 0f, 0.1f);
        Until(() => bar.activeSelf);
        // Exactly 0 once the bar shows again, with no tolerance.
        Assert.Equal(0f, at.position.y);
        Assert.True(anim.GetBool("Attack Trigger"));
        Assert.False(anim.GetBool("Dig Out Trigger"));

        Vector3 surfaced = at.position;
        // Waits for the first spit, which must fly along the burrower's facing at 10.
        Until(() => Named("Spit(Clone)").Count > 0);
        Assert.True(Play.Find("Spit(Clone)").GetComponent<Rigidbody>().velocity == at.forward * 10f);
        // It then runs at full speed until it starts sinking again, having covered 2.6 to 3.05 on
        // the ground from where it surfaced.
        Until(() => anim.GetFloat("Speed Percent") > 0.99f);
        Until(() => at.position.y < 0f);
        Assert.InRange(Flat(surfaced, at.position), 2.6f, 3.05f);
        Assert.True(anim.GetBool("Dig Trigger"));
        // A hit of 20 sets the death trigger at once, with no step in between.
        burrower.GetComponentInChildren<ColliderHealth>().Damage(20, Vector3.forward);
        Assert.True(anim.GetBool("Death Trigger"));
    }

    [Fact]
    public void ShotgunnerKeepsItsIdealRangeFacingThePlayer_PelletsWithinTheSpread()
    {
        // The player starts 8 south of the shotgunner.
        GameObject shotgunner = Near("Shotgunner", 0, -8);
        Until(() => Named("Pellet(Clone)").Count > 0);
        Vector3 facing = shotgunner.transform.forward;
        // Precision 1: anything that rounds to 5.0 passes, about 4.95 to 5.05.
        Assert.Equal(5f, Flat(shotgunner.transform.position, Player.position), 1);
        Assert.InRange(AngleToPlayer(shotgunner), 0f, 0.1f);
        // Dividing by 15 leaves the directions checked below unchanged; Distinct later compares
        // these scaled vectors.
        List<Vector3> pellets = Named("Pellet(Clone)").Select(p => p.GetComponent<Rigidbody>().velocity / 15f).ToList();
        Assert.Equal(5, pellets.Count);
        foreach (Vector3 pellet in pellets)
        {
            // Sideways spread: the flattened direction must lie within 10.01 degrees of the
            // facing.
            Assert.InRange(Vector3.Angle(facing, new Vector3(pellet.x, 0, pellet.z)), 0f, 10.01f);
            // Vertical spread: 90 minus the angle to up is the elevation, so a pellet 80 degrees
            // from up points 10 above the horizon and just passes.
            Assert.InRange(Mathf.Abs(90f - Vector3.Angle(pellet, Vector3.up)), 0f, 10.01f);
        }
        // Distinct uses Vector3's exact Equals and hash, not the tolerant ==, so any differing
        // component counts; at least two directions must differ.
        Assert.True(pellets.Distinct().Count() > 1);

        // The player steps 2 further away; after 60 steps the shotgunner is back at 5 and facing
        // it.
        Player.position += new Vector3(0, 0, -2);
        Play.Input("60");
        Assert.Equal(5f, Flat(shotgunner.transform.position, Player.position), 1);
        Assert.InRange(AngleToPlayer(shotgunner), 0f, 0.1f);
    }

    [Fact]
    public void BreatherStopsAtItsAttackPosition_ItsGrowingBoxLowersThePlayersHealth()
    {
        GameObject breather = Near("Breather", 0, -7);
        var health = Player.GetComponentInChildren<ColliderHealth>();
        // -1 marks a time not yet seen; the handlers record only the first start, end and hit.
        float started = -1, firstHit = -1, ended = -1;
        var hits = new List<float>();
        breather.GetComponent<IAttack>().OnAttackStart += (s, e) => { if (started < 0) started = Time.time; };
        breather.GetComponent<IAttack>().OnAttackEnd += (s, e) => { if (ended < 0) ended = Time.time; };
        health.OnDamageTaken += (s, e) => { if (hits.Count == 0) firstHit = Time.time; hits.Add(e.Damage); };
        Until(() => hits.Count > 0);
        // It stops at 5, 2 nearer than where Near put the player, and only one breath object
        // exists.
        Assert.Equal(5f, Flat(breather.transform.position, Player.position), 2);
        Assert.InRange(AngleToPlayer(breather), 0f, 0.1f);
        Assert.Single(Named("BreatherBreath(Clone)"));
        // 0.1 s before it hurts, then the box grows from 2 long: its first ticks fall short of the target 4.5 away.
        Assert.InRange(firstHit - started, 0.45f, 0.7f);
        Play.Input("20");
        // More ticks follow within 20 steps.
        Assert.True(hits.Count > 1);
        // Each tick is exactly 2, so with 3 ticks the bar check below expects a fill of 1 - 0.06 =
        // 0.94.
        Assert.All(hits, damage => Assert.Equal(2f, damage));
        // Each tick takes 2 of the player's 100.
        Assert.Equal(1 - 0.02f * hits.Count, Player.GetComponentInChildren<HealthBar>().transform.GetChild(0).localScale.x, 4);
        // It hurts for its lifetime (0.5 s plus both buffers) after the start buffer, then ends after the end buffer.
        Until(() => ended > 0);
        Assert.InRange(ended - started, 1.05f, 1.15f);
        // The next breath waits its start buffer again.
        started = ended = -1;
        // With both reset to -1 above, the first-only handlers catch the following breath.
        Until(() => ended > 0);
        Assert.InRange(ended - started, 1.05f, 1.15f);
    }

    [Fact]
    public void FlyerCirclesThePlayer_ApproachesAfterItsTime_AttacksAndCirclesAway()
    {
        GameObject flyer = Near("Flyer", -3, -3);   // its first waypoint is where it is
        var agent = flyer.GetComponent<NavMeshAgent>();
        var attack = flyer.GetComponent<IAttack>();
        // fight is read right after Near, so the approach delay is measured from there; attacked
        // and ended are overwritten on every event.
        float fight = Time.time, approach = -1, attacked = -1, ended = -1;
        var waypoints = new List<Vector3>();
        attack.OnAttackStart += (s, e) => attacked = Time.time;
        attack.OnAttackEnd += (s, e) => ended = Time.time;
        Until(() =>
        {
            // A destination on the player, within 0.01, is the approach, whose first time is kept;
            // any other new destination is a ring waypoint. List.Contains uses the exact Equals,
            // so a waypoint off by any bit is listed again.
            if (Flat(agent.destination, Player.position) < 0.01f) approach = approach < 0 ? Time.time : approach;
            else if (!waypoints.Contains(agent.destination)) waypoints.Add(agent.destination);
            return attacked > 0;
        });
        // At least three waypoints, all 4 from the player on the ground, and the approach began 2
        // to 4.05 seconds after the fight.
        Assert.True(waypoints.Count >= 3);
        Assert.All(waypoints, w => Assert.Equal(4f, Flat(w, Player.position), 2));
        Assert.InRange(approach - fight, 2f, 4.05f);
        // It attacks from within 0.32 of the player on the ground.
        Assert.InRange(Flat(flyer.transform.position, Player.position), 0f, 0.32f);

        Until(() => ended > 0);
        // When the attack ends, the destination is back on the ring of 4, and 40 steps later the
        // flyer is 2 to 4 away.
        Assert.Equal(4f, Flat(agent.destination, Player.position), 2);
        Play.Input("40");
        Assert.InRange(Flat(flyer.transform.position, Player.position), 2f, 4f);
    }

    [Fact]
    public void WallHiderHeadsForTheNearestWalkableEdge()
    {
        GameObject hider = Near("WallHider", 5, 0);
        // It stands 25 from the ground's south edge (z -50), 30 from the east one.
        Vector3 from = hider.transform.position;
        Play.Input("60");
        // The south edge wins, 25 against 30: the destination keeps the hider's x and sits on the
        // edge at z -50, ground height.
        Assert.True(hider.GetComponent<NavMeshAgent>().destination == new Vector3(from.x, 0, -50));
        Assert.Equal(from.x, hider.transform.position.x, 3);
        // In 60 steps it has moved 3.5 south, to one decimal, with x unchanged.
        Assert.Equal(3.5f, from.z - hider.transform.position.z, 1);
    }

    [Fact]
    public void HitsShrinkTheBarFacingTheActiveCamera_DeathRaisesEvents_CorpseGoesAfterItsTime()
    {
        GameObject mage = Near("Mage", 6, 0);
        var health = mage.GetComponentInChildren<ColliderHealth>();
        Transform bar = mage.GetComponentInChildren<HealthBar>().transform;
        // 0 when the bar's forward points straight at the camera's position.
        float Facing(GameObject camera) => Vector3.Angle(bar.forward, camera.transform.position - bar.position);
        Assert.InRange(Facing(Camera_Ref.Follow_Camera), 0f, 0.1f);
        health.Damage(5f, Vector3.forward);
        Play.Input("1");
        // 5 of the mage's 20 max health gone leaves a fill of 15/20 = 0.75.
        Assert.Equal(0.75f, bar.GetChild(0).localScale.x, 4);
        // With the follow camera inactive, the bar turns to the aiming camera within one step.
        Camera_Ref.Follow_Camera.SetActive(false);
        Play.Input("1");
        Assert.InRange(Facing(Camera_Ref.Aiming_Camera), 0f, 0.1f);

        int deaths = 0;
        ColliderHealth.EventArgs_OnAnyEnemyDeath any = null;
        EventHandler<ColliderHealth.EventArgs_OnAnyEnemyDeath> onAny = (s, e) => any = e;
        health.OnEnemyDeath += (s, e) => deaths++;
        // The static handler is removed in finally so that it does not outlive this test.
        ColliderHealth.OnAnyEnemyDeath += onAny;
        try
        {
            // 15 more makes 20 in all and kills the mage; the extra 5 afterwards must not raise a
            // second death.
            health.Damage(15f, Vector3.forward);
            health.Damage(5f, Vector3.forward);
        }
        finally { ColliderHealth.OnAnyEnemyDeath -= onAny; }
        Assert.Equal(1, deaths);
        Assert.Equal(20, any.maxHealth);
        Assert.True(any.deathPosition == health.transform.position);
        Assert.Equal(0f, bar.GetChild(0).localScale.x);
        // Still there after 115 steps, gone after 10 more, so the corpse is removed in between; ==
        // null relies on destroyed Unity objects comparing equal to null.
        Play.Input("115");
        Assert.False(mage == null);
        Play.Input("10");
        Assert.True(mage == null);
    }

    [Fact]
    public void AHardHitStunsAndKnocksBack_AfterItsStunTimeItFightsAgain()
    {
        GameObject mage = Near("Mage", 6, 0);
        var agent = mage.GetComponent<NavMeshAgent>();
        Vector3 hit = mage.transform.position;
        // 12 stuns at once, without a step, and the agent is switched off for the knockback.
        mage.GetComponentInChildren<ColliderHealth>().Damage(12f, Vector3.forward);
        Assert.Equal(State.Stunned, StateOf(mage));
        Assert.False(agent.enabled);
        Play.Input("50");
        Assert.Equal(State.Stunned, StateOf(mage));
        // Launched at knockBackStunStrength 5 along the hit, slowed by friction.
        Assert.InRange(mage.transform.position.z - hit.z, 2.8f, 3.5f);
        // Only z changes, by 2.8 to 3.5 along +z, the direction given with the hit; x stays.
        Assert.Equal(hit.x, mage.transform.position.x, 3);
        // The stun ends between 50 and 62 steps; with the player still near, the mage fights again
        // with its agent back on.
        Play.Input("12");
        Assert.Equal(State.Fight, StateOf(mage));
        Assert.True(agent.enabled);

        // Left by the player mid-stun, it stays stunned for its whole stun time, then patrols.
        mage = Near("Mage", 6, 0);
        mage.GetComponentInChildren<ColliderHealth>().Damage(12f, Vector3.forward);
        // The player leaves straight after the hit; the stun still runs its full time, and the
        // mage then patrols.
        Player.position = Vector3.zero;
        Play.Input("50");
        Assert.Equal(State.Stunned, StateOf(mage));
        Play.Input("12");
        Assert.Equal(State.Patrol, StateOf(mage));
        Assert.True(mage.GetComponent<NavMeshAgent>().enabled);
    }

    [Fact]
    public void ComingBackIntoItsTrigger_AnEnemyFightsAsOnTheFirstEntry()
    {
        // Out of the trigger for the frames, then back at.
        void LeaveThenStandAt(Vector3 at, string frames)
        {
            // The origin lies outside these enemies' triggers; the player comes back to the given
            // spot after the steps.
            Player.position = Vector3.zero;
            Play.Input(frames);
            Player.position = at;
        }

        // The burrower left in the ground digs out to the surface it had, its bar shown again.
        GameObject burrower = Near("Burrower", 5, 0);
        GameObject bar = burrower.GetComponentInChildren<HealthBar>().gameObject;
        Until(() => !bar.activeSelf);
        // Leaves while the burrower is underground and comes back to the same spot.
        LeaveThenStandAt(Player.position, "30");
        Until(() => bar.activeSelf);
        Assert.Equal(0f, burrower.transform.position.y);

        // After its attack the flyer goes on half the ring and one waypoint, once.
        GameObject flyer = Near("Flyer", -3, -3);
        Vector3 near = Player.position;
        LeaveThenStandAt(near, "1");
        Play.Input("1");
        var agent = flyer.GetComponent<NavMeshAgent>();
        // circled keeps the last ring waypoint (more than 1 from the player) seen before the
        // attack ends, and after is the destination at that end; default, the zero vector, serves
        // as unset.
        Vector3 circled = default, after = default;
        flyer.GetComponent<IAttack>().OnAttackEnd += (s, e) => after = agent.destination;
        Until(() =>
        {
            if (after == default && Flat(agent.destination, near) > 1f) circled = agent.destination;
            return after != default;
        });
        // Vector3.Angle gives the smaller, unsigned angle, so a 225-degree trip round the ring
        // also reads 135.
        Assert.Equal(135f, Vector3.Angle(circled - near, after - near), 1);

        // The shotgunner left while it aimed, its agent's turning off, still turns to fire when the player is back.
        GameObject shotgunner = Near("Shotgunner", 0, -8);
        // Waits for angularSpeed to read exactly 0, then the player goes away for one step and
        // comes back 6 east; pellets must come within the default 900 steps.
        Until(() => shotgunner.GetComponent<NavMeshAgent>().angularSpeed == 0);
        LeaveThenStandAt(shotgunner.transform.position + new Vector3(6, 0, 0), "1");
        Until(() => Named("Pellet(Clone)").Count > 0);
    }

    [Fact]
    public void GroundDetectionRaisesGroundedChangesAndBroadcastsEverySecond()
    {
        Play.Scene("Sewer");
        Play.Input("1");
        GameObject burrower = Play.Find("Burrower");
        var ground = burrower.GetComponent<Ground_Detection>();
        // Grounded at the start, before the player comes near.
        Assert.True(ground.grounded);
        int lost = 0, found = 0;
        var told = new List<bool>();
        ground.OnGroundedChangedToFalse += (s, e) => lost++;
        ground.OnGroundedChangedToTrue += (s, e) => found++;
        ground.OnGroundedBroadCasted += (s, e) => told.Add(e.isGrounded);
        // In its trigger but beyond its maxRange 8: it burrows and stays under.
        Player.position = burrower.transform.position + new Vector3(6.5f, 0, 6.5f);
        // The offset is √(6.5² + 6.5²) = √84.5, about 9.19 on the ground.
        Play.Input("150");
        // One change to ungrounded, none back, and two broadcasts in 150 steps, both false.
        Assert.Equal((1, 0), (lost, found));
        Assert.Equal(new[] { false, false }, told);

        // 5 away is within range, so it digs out; grounded returns with exactly one true change,
        // and a later broadcast reports true.
        Player.position = burrower.transform.position + new Vector3(5, 0, 0);
        Until(() => ground.grounded);
        Assert.Equal((1, 1), (lost, found));
        Play.Input("61");
        Assert.True(told.Last());
    }

    [Fact]
    public void Damage_IsTruncatedTowardZero_TheEventKeepsTheWholeAmount()
    {
        Play.Scene("Sewer");
        Play.Input("1");
        var health = Play.Find("Mage").GetComponentInChildren<ColliderHealth>();
        var told = new List<(float, float)>();
        health.OnDamageTaken += (s, e) => told.Add((e.Damage, e.healthPercent));
        // With the mage's max of 20, 2.9 truncates to 2, leaving 18/20 = 0.9; 0.9 truncates to 0,
        // so the percent stays 0.9, yet each event reports the whole 2.9 and 0.9.
        health.Damage(2.9f, Vector3.zero);
        health.Damage(0.9f, Vector3.zero);
        Assert.Equal(new[] { (2.9f, 0.9f), (0.9f, 0.9f) }, told);
    }

    [Fact]
    public void Stun_TruncatedHitsMustReachTheThresholdWithinTheDecayTime()
    {
        GameObject mage = Near("Mage", 6, 0);
        var health = mage.GetComponentInChildren<ColliderHealth>();
        // Truncated, 9.9 and 0.9 count as 9 and 0, a total of 9, which leaves the mage fighting.
        health.Damage(9.9f, Vector3.forward);
        health.Damage(0.9f, Vector3.forward);
        Assert.Equal(State.Fight, StateOf(mage));
        // After 125 steps the earlier hits no longer count: 6 alone keeps it fighting, and 6 + 4 =
        // 10 stuns it.
        Play.Input("125");
        health.Damage(6f, Vector3.forward);
        Assert.Equal(State.Fight, StateOf(mage));
        health.Damage(4f, Vector3.forward);
        Assert.Equal(State.Stunned, StateOf(mage));
    }

    [Fact]
    public void StopAndShoot_BothRangeEndsCount_TooCloseItStepsBackToItsIdealRange()
    {
        // Each pair is the start offset and the distance held after 90 steps: 7 and 4 sit on the
        // range's two ends and are kept, while 3.5 is too close and it backs off to 5.5; the scene
        // is loaded fresh each round.
        foreach (var (offset, kept) in new[] { (7f, 7f), (4f, 4f), (3.5f, 5.5f) })
        {
            Play.Scene("Sewer");
            Transform mage = Play.Find("Mage").transform;
            Player.position = mage.position + new Vector3(offset, 0, 0);
            Play.Input("90");
            Assert.Equal(kept, Flat(mage.position, Player.position), 2);
        }
    }

    [Fact]
    public void Patrol_IdlesThreeSecondsAtEachWaypoint()
    {
        Play.Scene("Sewer");
        Transform mage = Play.Find("Mage").transform;
        Vector3 last;
        // Steps until two positions in a row compare equal under the tolerant ==, the first still
        // step at a waypoint.
        do
        {
            last = mage.position;
            Play.Input("1");
        } while (mage.position != last);
        // Still after 175 more steps, moving after 185: the idle ends in between.
        Play.Input("175");
        Assert.True(mage.position == last);
        Play.Input("10");
        Assert.False(mage.position == last);
    }
}
