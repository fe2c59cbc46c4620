/*
 * Deals damage to any ColliderHealth this object touches, then reacts according to the chosen
 * collision type. A physical collision counts only once: it damages the struck collider, passes
 * the inverted contact normal as the hit direction, and then makes this object bounce, stick or be
 * destroyed. Trigger contacts deal damage on every entry and use the direction from this object
 * toward the other.
 */
using UnityEngine;

public class ColliderDamage : MonoBehaviour
{
    private enum CollisionType { BOUNCE, STICK, DESTROY }

    [SerializeField] private CollisionType collisionType;
    [SerializeField] private float damage;

    /// <summary>
    /// Set after the first physical hit, so later collisions neither deal damage nor reapply the
    /// hit effect.
    /// </summary>
    private bool collided;

    /// <summary>
    /// Captured once in Start, so a stuck object is angled from its initial heading and not from
    /// any rotation it gains later.
    /// </summary>
    private Vector3 forwardDirection;

    private void Start()
    {
        forwardDirection = transform.forward;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collided) return;
        
        ColliderHealth CH;
        if (collision.collider.transform.TryGetComponent<ColliderHealth>(out CH))
        {
            // The negated normal points away from this object into the struck collider and is
            // passed on as the hit direction, which StunHandler scales into knockback.
            CH.Damage(damage, -collision.GetContact(0).normal);
        }

        ApplyHitEffect(collision);

        collided = true;
    }

    private void ApplyHitEffect(Collision collision)
    {
        switch (collisionType)
        {
            default:
                return;
            case CollisionType.BOUNCE:
                GetComponent<Rigidbody>().useGravity = true;
                return;
            case CollisionType.STICK:
                GetComponent<Rigidbody>().isKinematic = true;
                GetComponentInChildren<Collider>().enabled = false;
                // Each axis tilts by an integer angle from -10 to 9 degrees, because the int
                // overload of Random.Range excludes its maximum. The point is then shifted up to
                // half a unit along that tilt, so stuck objects do not line up exactly.
                Vector3 randomDir = Quaternion.Euler(Random.Range(-10, 10), Random.Range(-10, 10), Random.Range(-10, 10)) * forwardDirection;
                transform.forward = randomDir;
                float random = Random.Range(-0.5f, 0.5f);
                transform.position = collision.GetContact(0).point + random * randomDir; 
                transform.parent = collision.collider.transform;
                return;
            case CollisionType.DESTROY:
                Destroy(gameObject);
                return;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        ColliderHealth CH;
        if(other.transform.TryGetComponent<ColliderHealth>(out CH))
        {
            CH.Damage(damage, (other.transform.position-transform.position).normalized);
        }
    }

}
