/*
 * Tracks integer health for a collider, reports each hit to listeners and handles death. Start
 * fills health, creates the shared event args and, if a health bar prefab is set, spawns a copy
 * that listens for damage. Damage lowers health, raises OnDamageTaken with the remaining fraction
 * and forwards the hit to a StunHandler in the parents. At zero health it calls Die, which raises
 * the instance and static death events and may destroy the parent. Start must run before Damage,
 * because Damage fills the args object that Start creates.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ColliderHealth : MonoBehaviour
{
    public class EventArgs_OnDamageTaken : System.EventArgs
    {
        public float Damage;
        public float healthPercent;
    }

    public event System.EventHandler<EventArgs_OnDamageTaken> OnDamageTaken;
    /// <summary>
    /// A single args object is reused for every hit, so listeners must read it during the event and
    /// not keep it.
    /// </summary>
    private EventArgs_OnDamageTaken damageEventArgs;
    public event System.EventHandler OnEnemyDeath;
    public class EventArgs_OnAnyEnemyDeath : System.EventArgs
    {
        public Vector3 deathPosition;
        public int maxHealth;
    }

    /// <summary>
    /// Static, so a subscriber hears the death of every ColliderHealth without holding a reference
    /// to any of them.
    /// </summary>
    public static event System.EventHandler<EventArgs_OnAnyEnemyDeath> OnAnyEnemyDeath;

    [Header("Health Settings")]
    [SerializeField] private int maxHealth;
    private int currentHealth;
    [SerializeField] private float corpseTime;

    [Header("Death Settings")]
    [SerializeField] private bool destroyObject = true;
    [Header("Healthbar Settings")]
    [SerializeField] private GameObject healthBar;
    [SerializeField] private Vector3 healthBarOffset;
    private void Start()
    {
        currentHealth=maxHealth;

        if(healthBar != null)
        {
            SetupHealthBar();
        }

        damageEventArgs = new EventArgs_OnDamageTaken();
    }
    private void SetupHealthBar()
    {
        // The prefab reference is replaced by its spawned copy. The bar is parented to this
        // object's parent, so it is a sibling and not a child.
        healthBar = Instantiate(healthBar, transform.position, Quaternion.identity);
        healthBar.transform.position += healthBarOffset;
        healthBar.transform.parent = transform.parent;
        OnDamageTaken += healthBar.GetComponent<HealthBar>().OnDamageTaken;
    }

    public void Damage(float damage, Vector3 sourceDir)
    {
        // A collider already dead takes no more damage, so it dies once.
        if (currentHealth <= 0) return;
        // Fractional damage is truncated while StunHandler gets the full float. Example: maxHealth
        // 10, health 10, damage 2.9 leaves health at 8 and a percent of 0.8.
        currentHealth -= (int)damage;
        damageEventArgs.Damage = damage;
        damageEventArgs.healthPercent = currentHealth/(float)maxHealth;
        OnDamageTaken?.Invoke(this, damageEventArgs);
        // The hit also builds stun on the enemy this collider belongs to.
        StunHandler stunHandler = GetComponentInParent<StunHandler>();
        if (stunHandler != null)
        {
            stunHandler.AddStunValue(damage, sourceDir);
        }
        if (currentHealth <= 0)
        {
            Die();
        }
    }
    void Die()
    {
        OnEnemyDeath?.Invoke(this,System.EventArgs.Empty);
        EventArgs_OnAnyEnemyDeath deathEventArgs = new EventArgs_OnAnyEnemyDeath();
        deathEventArgs.deathPosition = transform.position;
        deathEventArgs.maxHealth = maxHealth;
        OnAnyEnemyDeath?.Invoke(this, deathEventArgs);

        if (destroyObject)
        {
            // Destroys the parent object after corpseTime seconds, which leaves the body in place
            // for that long. This requires the collider to have a parent.
            Destroy(transform.parent.gameObject, corpseTime);
        }
    }
}
