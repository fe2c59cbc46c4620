/*
 * Runs a timed ranged attack that fires one projectile part way through and then signals the end.
 * StartAttack raises OnAttackStart, may spawn a projectile held at the charging point, and starts
 * a coroutine. The coroutine waits for the release time, calls LaunchProjectile, waits out the
 * rest of attackDuration and then raises OnAttackEnd. All the timing lives in the coroutine, so
 * the per-frame Attack call does nothing here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IAttack_Basic_Ranged : MonoBehaviour, IAttack
{
    [SerializeField]
    protected Transform firePoint;
    [SerializeField]
    private bool chargedAttack;
    [Range(0, 10)]
    [SerializeField]
    private float attackDuration;

    [Header("Projectile Setings")]
    [SerializeField]
    protected GameObject projectile;
    [Range(0, 1)]
    [SerializeField]
    private float projectileReleasePercent;
    [SerializeField]
    protected float lifeTime;
    private GameObject projectileInstance;
    [SerializeField]
    private Transform chargingPoint;

    private float timer;
    private float duration;


    public virtual void Init(GameObject firePoint)
    {

    }

    public float GetDuration()
    {
        return attackDuration;
    }

    public int GetComboNumber()
    {
        return 0;
    }

    /// <summary>
    /// This is the fraction of the release time that has passed. With attackDuration 2 and
    /// projectileReleasePercent 0.5, duration is 1, so the value climbs from 0 to 1 at release and
    /// on to 2 by the end.
    /// </summary>
    public float GetPercentTimeTillDamage()
    {
        return timer / duration;
    }

    public void StartAttack()
    {
        OnAttackStart?.Invoke(this, EventArgs.Empty);
        if (chargedAttack) 
        {
            // A charged shot is spawned now and parented to the charging point, so it moves with
            // this object until release.
            projectileInstance = Instantiate(projectile, chargingPoint.position, Quaternion.identity);
            projectileInstance.transform.parent = chargingPoint;
        }
        StartCoroutine(AttackCoroutine());
    }
    public virtual void Attack()
    {
        //no grey box alternative unless animations are done by the attack
    }
    private IEnumerator AttackCoroutine()
    {
        timer = 0;
        duration = projectileReleasePercent * attackDuration;
        while (timer < duration)
        {
            timer += Time.deltaTime;
            yield return null;
        }
        LaunchProjectile();
        while (timer < attackDuration)
        {
            timer += Time.deltaTime;
            yield return null;
        }
        EndAttack();
        // The timer is reset after EndAttack, so OnAttackEnd handlers still see the final timer.
        timer = 0f;
    }

    /// <summary>
    /// The coroutine calls this once at release. Subclasses override it to change what is fired;
    /// IAttack_ShotGun fires several pellets.
    /// </summary>
    protected virtual void LaunchProjectile()
    {
        if (chargedAttack)
        {
            projectileInstance.transform.position = firePoint.transform.position;
            projectileInstance.transform.parent = null;
            projectileInstance.GetComponent<IProjectile>().SetUp(transform.forward);
        }
        else
        {
            projectileInstance = Instantiate(projectile, firePoint.position, Quaternion.identity);
            projectileInstance.GetComponent<IProjectile>().SetUp(transform.forward);
        }
        
        Destroy(projectileInstance, lifeTime);
    }

    private void EndAttack()
    {
        OnAttackEnd?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler OnAttackStart;
    public event EventHandler OnAttackEnd;
}
