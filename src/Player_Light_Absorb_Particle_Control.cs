using UnityEngine;
using System;

/// <summary>
/// Sends light particles from a dead enemy to the player and raises one absorb event for each
/// particle that hits.
/// </summary>
public class Player_Light_Absorb_Particle_Control : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem particleSystem;

    [SerializeField]
    private ParticleSystem hitEffect;

    private int lightToAdd;

    public event EventHandler OnLightAbsorbed;

    private void Start()
    {
        ColliderHealth.OnAnyEnemyDeath += OnEnemyDeath;
    }

    private void OnDestroy()
    {
        // The static event outlives this component, e.g. across a scene reload.
        ColliderHealth.OnAnyEnemyDeath -= OnEnemyDeath;
    }

    private void OnEnemyDeath(object sender, ColliderHealth.EventArgs_OnAnyEnemyDeath e)
    {
        // One particle per quarter of max health, rounded down, e.g. 10 gives 2 and health under 4
        // gives none.
        int lightValue = CalculateLightValue(e.maxHealth);
        lightToAdd += lightValue;
        var shape = particleSystem.shape;
        // The shape position is local, so the emitter is moved to the death point in this object's
        // space.
        shape.position = transform.InverseTransformPoint(e.deathPosition);
        particleSystem.emission.SetBurst(0, new ParticleSystem.Burst(0, lightValue));
        particleSystem.Play();
    }

    private int CalculateLightValue(int maxHealth)
    {
        return maxHealth/4;
    }

    private void OnParticleCollision(GameObject other)
    {
        // Collisions beyond the owed count still play the hit effect but add no light.
        if (lightToAdd > 0)
        {
            OnLightAbsorbed?.Invoke(this,EventArgs.Empty);
            lightToAdd--;
        }
        hitEffect.Play();
    }
}
