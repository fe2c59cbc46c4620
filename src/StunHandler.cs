/*
 * Builds up stun from hits and stuns once the total reaches a threshold. Each added amount is
 * removed after stunDecayTime by its own coroutine, so only recent hits count. Stunning raises
 * OnStunnedStarted with a knockback vector and schedules EndStun after stunTime, which clears all
 * stun and any pending decays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StunHandler : MonoBehaviour
{
    
    [Header("Stun Settings")]
    [SerializeField] private float knockBackStunStrength;
    [SerializeField] private int stunThreshold;
    [SerializeField] private float stunDecayTime;
    [SerializeField] private float stunTime;

    public class EventArgsOnStunnedStarted : System.EventArgs
    { public Vector3 stunMoveVector; }
    public event System.EventHandler<EventArgsOnStunnedStarted> OnStunnedStarted;
    public event System.EventHandler OnStunnedEnded;

    int stun;
    bool stunned;

    public void AddStunValue(float stunIncrease, Vector3 sourceDir)
    {
        // Hits taken while stunned add nothing and schedule no decay.
        if (stunned) return;

        // Truncated like health, so 4.7 adds 4. Example: with a threshold of 10, hits of 4, 4 and
        // 4 inside the decay time give totals of 4, 8 and 12, and the third hit stuns.
        int stunValue = (int)stunIncrease;
        stun += stunValue;
        StartCoroutine(RemoveStunValue(stunValue));

        if(stun >= stunThreshold)
        {
            StartStun(sourceDir);
        }
    }

    private IEnumerator RemoveStunValue(int stunIncrease)
    {
        yield return new WaitForSeconds(stunDecayTime);
        stun -= stunIncrease;
    }

    public void StartStun(Vector3 sourceDir)
    {
        EventArgsOnStunnedStarted stunEventArgs = new EventArgsOnStunnedStarted();
        stunEventArgs.stunMoveVector = knockBackStunStrength * sourceDir;

        stunned = true;
        OnStunnedStarted?.Invoke(this, stunEventArgs);
        Invoke(nameof(EndStun), stunTime);  
    }

    public void EndStun()
    {
        OnStunnedEnded?.Invoke(this, System.EventArgs.Empty);
        // Stopping the coroutines drops pending decays, which would otherwise subtract from the
        // reset zero and push stun below it.
        StopAllCoroutines();
        stun = 0;
        stunned = false;
    }
}
