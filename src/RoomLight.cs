/*
 * When its door finishes opening, emits one trail particle starting at the player's light. When a
 * particle collides with it, it plays a hit effect and sets its intensity to lightOnIntensity.
 */
using UnityEngine;

public class RoomLight : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem lightTrails;

    [SerializeField]
    private ParticleSystem hitEffect;

    new private Light light;

    [SerializeField]
    float lightOnIntensity;

    private void Start()
    {
        light = GetComponent<Light>();
    }


    public void OnDoorOpenFinished(object sender, Door.EventArgs_OnDoorOpen e)
    {
        Debug.Log("Door Event Recieved on RoomLight");
        int cost = 1;

        var shape = lightTrails.shape;
        // The emitter shape is moved by the offset from this light to the player's light.
        shape.position = e.playerLight.transform.position - transform.position;
        Debug.DrawLine(transform.position, e.playerLight.transform.position, Color.white, 10f);
        lightTrails.emission.SetBurst(0, new ParticleSystem.Burst(0, cost));
        lightTrails.Play();
    }

    private void OnParticleCollision(GameObject other)
    {

        hitEffect.Play();
        light.intensity = lightOnIntensity;
    }
}
