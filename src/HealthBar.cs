/*
 * Turns a health bar to face whichever player camera is active, and scales its bar on each damage
 * event from ColliderHealth.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour
{
    [SerializeField] private Transform Bar;

    private void Update()
    {
        if(Camera_Ref.Follow_Camera.activeSelf)
        {
            transform.LookAt(Camera_Ref.Follow_Camera.transform.position);
        }
        else
        {
            transform.LookAt(Camera_Ref.Aiming_Camera.transform.position);
        }
    }
    private void UpdateHealthBar(float percent)
    {
        // Clamping keeps the width at zero when health drops below zero; for example, -0.2 becomes
        // 0.
        percent = Mathf.Clamp(percent, 0, 1);
        Bar.localScale = new Vector3(percent, 1, 1);
    }

    public void OnDamageTaken(object sender, ColliderHealth.EventArgs_OnDamageTaken e)
    {
        UpdateHealthBar(e.healthPercent);
    }
}
