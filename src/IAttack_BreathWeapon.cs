/*
 * Drives a breath attack as a per-frame state machine. StartAttack spawns the effect and enters
 * EFFECTSTARTING, and each Attack call then advances the timers. After the start buffer,
 * DAMAGINGPLAYER damages any ColliderHealth inside a growing box in front of the object, once
 * every dotTickRate seconds. After lifeTime it waits out the end buffer, raises OnAttackEnd and
 * goes to NONE.
 */
using System;
using UnityEngine;
using UnityEngine.VFX;
public class IAttack_BreathWeapon : MonoBehaviour, IAttack
{
    
    private enum State
    {
        EFFECTSTARTING,
        DAMAGINGPLAYER,
        EFFECTTRAVELING,
        EFFECTENDING,
        NONE
    }
    [SerializeField]
    private GameObject effectPrefab;
    private const string LIFETIME = "LifeTime";
    private const string TRAIL_SPEED = "FireTrailSpeed";
    private const string PARTICLE_SPEED = "Particle Speed";

    [Header("Attack Settings")]
    [SerializeField]
    private float attackDuration = .5f;
    [SerializeField]
    private float particleSpeed = 20f;
    [SerializeField]
    private float trailSpeed = 20f;

    
    [SerializeField]
    private float dotTickRate = .1f;
    [SerializeField]
    private float damePerTick = .1f;
    [SerializeField]
    private float damageStartBuffer = .2f;
    [SerializeField]
    private float damageEndBuffer = .2f;
    [SerializeField]
    private float range = 8f;
    [SerializeField]
    private float minHitBoxRange = 2f;
    [SerializeField]
    private float width = 1.5f;
    [SerializeField]
    private float height = 1f;
    private float lifeTime;
    private State state;
    private float dotTimer;
    private float bufferTimer;

    [Header("HitBox Settings")]
    [SerializeField]
    private LayerMask hitMask;
    [SerializeField]
    private Vector3 offSet;


    public void Init(GameObject firePoint)
    {

    }

    public void Awake()
    {
        // The parameters are set on the prefab's VisualEffect component, not on a spawned
        // instance.
        VisualEffect vfx = effectPrefab.GetComponent<VisualEffect>();
        lifeTime = attackDuration;
        // The total is the attack time plus the start and end buffers, e.g. 0.5 + 0.2 + 0.2 = 0.9
        // seconds.
        lifeTime += damageStartBuffer + damageEndBuffer;
        // Each value is scaled by the total lifeTime. With attackDuration 0.5 and lifeTime 0.9,
        // LifeTime becomes about 0.56 and a trailSpeed of 20 becomes about 22.2.
        vfx.SetFloat(LIFETIME, attackDuration / lifeTime);
        vfx.SetFloat(TRAIL_SPEED, trailSpeed / lifeTime);
        vfx.SetFloat(PARTICLE_SPEED, particleSpeed / lifeTime);
    }
    public void StartAttack()
    {
        OnAttackStart?.Invoke(this, EventArgs.Empty);
        // The effect is spawned half the height above the pivot and destroyed one second after
        // lifeTime.
        GameObject effect = Instantiate(effectPrefab, transform.position + transform.up * height / 2f, transform.rotation);
        Destroy(effect,lifeTime + 1f);

        state = State.EFFECTSTARTING;
    }
    public void Attack()
    {
        switch (state)
        {
            case State.NONE:
            break;
            case State.EFFECTSTARTING :
                bufferTimer += Time.deltaTime;
                if (bufferTimer > damageStartBuffer)
                {
                    state = State.DAMAGINGPLAYER;
                    bufferTimer = 0f;
                }
                break;
            case State.DAMAGINGPLAYER:
                bufferTimer += Time.deltaTime;
                dotTimer += Time.deltaTime;
                // A tick fires once dotTimer passes dotTickRate. Resetting the timer to 0 drops
                // the overshoot, so ticks land slightly further apart than the rate.
                if (dotTimer > dotTickRate)
                {
                    DamagePlayer();
                    dotTimer = 0;
                }
                // The damaging phase alone lasts the full lifeTime, which already holds both
                // buffers. So StartAttack to OnAttackEnd takes, for example, 0.2 + 0.9 + 0.2 = 1.3
                // seconds.
                if (bufferTimer > lifeTime)
                {
                    state = State.EFFECTENDING;
                    bufferTimer = 0f;
                }
                break;
            case State.EFFECTENDING:
                bufferTimer += Time.deltaTime;
                if (bufferTimer > damageEndBuffer)
                {
                    state = State.NONE;
                    bufferTimer = 0f;
                    OnAttackEnd?.Invoke(this, EventArgs.Empty);
                }
                break; 
        }
    }

    

    void DamagePlayer()
    {
        // The box length grows through the damaging phase and is capped at range. With lifeTime
        // 0.9, range 8 and minHitBoxRange 2, bufferTimer 0.45 gives 0.5 × 8 + 2 = 6, and 0.9 gives
        // 10, which is capped to 8.
        float h = bufferTimer / lifeTime * range + minHitBoxRange;
        if (h > range)
        {
            h = range;
        }
        
        // The box runs from the object to h ahead, so its center is h/2 forward and at mid-height.
        // It is then shifted by offSet along the object's own axes.
        Vector3 center = transform.position + ((h / 2f) + offSet.z )* transform.forward + offSet.x * transform.right + ((height/2f) + offSet.y)* transform.up;
        Vector3 size = new Vector3(width, height, h);
        
        // OverlapBox takes half extents, hence size/2.
        Collider[] enemyList = Physics.OverlapBox(center, size/2f, transform.rotation, hitMask);

        
        foreach(Collider enemyCol in enemyList)
        {
            if (enemyCol.TryGetComponent<ColliderHealth>(out ColliderHealth enemy))
            {
                enemy.Damage(damePerTick,transform.forward);
            }
        }
        
    }

    public float GetDuration()
    {
       return lifeTime;
    }

    public int GetComboNumber()
    {
        return 0;
    }

    public event EventHandler OnAttackStart;

    public event EventHandler OnAttackEnd;

}
