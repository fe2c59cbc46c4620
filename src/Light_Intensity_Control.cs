/*
 * Keeps the player's light intensity between a minimum and a maximum. It starts at half the
 * maximum, rises by a fixed gain for each absorbed light reported, and falls by the door's cost
 * when a door finishes opening.
 */
using UnityEngine;

public class Light_Intensity_Control : MonoBehaviour
{
    [SerializeField]
    float maxLightIntensity = 30;

    [SerializeField]
    float minLightIntensity = .1f;

    [SerializeField]
    float lightIntensityGainPerCollision = 0.5f;

    [SerializeField]
    float lightIntensityLossRate = 0.2f;

    [SerializeField]
    private Light light;

    float timer;

    private float lightIntensity;
    void Start()
    {
        lightIntensity = maxLightIntensity / 2;
        var light_ParticleController = GetComponentInChildren<Player_Light_Absorb_Particle_Control>();
        light_ParticleController.OnLightAbsorbed += OnLightAbsorbed;
        light.intensity = lightIntensity;
    
    }

    private void OnLightAbsorbed(object sender, System.EventArgs e)
    {
        lightIntensity += lightIntensityGainPerCollision;
        lightIntensity = Mathf.Clamp(lightIntensity,minLightIntensity,maxLightIntensity);
        light.intensity = lightIntensity;
    }

    public void OnDoorOpenEnd(object sender, Door.EventArgs_OnDoorOpen e)
    {
        // For example, intensity 15 with a 3-light door leaves 12, and a larger cost stops at
        // minLightIntensity.
        lightIntensity -= e.cost;
        lightIntensity = Mathf.Clamp(lightIntensity, minLightIntensity, maxLightIntensity);
        light.intensity = lightIntensity;
    }
    void Update()
    {
    }
}
