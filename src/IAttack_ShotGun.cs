using UnityEngine;

public class IAttack_ShotGun : IAttack_Basic_Ranged
{
    [Header("ShotGunSettings")]
    [SerializeField]
    private int numOfProjectiles;
    [SerializeField]
    private float MaxSpreadAngle;
    protected override void LaunchProjectile()
    {
        // Each pellet is turned from the facing, so every pellet stays within MaxSpreadAngle.
        // The green line shows the aim direction and the red lines show each pellet, for one
        // second in the editor.
        Debug.DrawLine(firePoint.position, firePoint.position + transform.forward * 4f, Color.green, 1f);
        for (int i = 0; i < numOfProjectiles; i++)
        {
            Vector3 projectileVector = Quaternion.Euler(Random.Range(-MaxSpreadAngle, MaxSpreadAngle), Random.Range(-MaxSpreadAngle, MaxSpreadAngle), 0) * transform.forward;
            var projectileInstance = Instantiate(projectile, firePoint.position, Quaternion.identity);
            projectileInstance.GetComponent<IProjectile>().SetUp(projectileVector);
            Destroy(projectileInstance, lifeTime);
            Debug.DrawLine(firePoint.position, firePoint.position + projectileVector * 4f, Color.red, 1f);
        }
    }
}
