using UnityEngine;

/// <summary>
/// Follows a target smoothly and bobs vertically in a sine wave.
/// </summary>
public class Light_Bob_And_Follow : MonoBehaviour
{

    [SerializeField]
    private float bobAmplitude = 0.5f;
    [SerializeField]
    private float frequency = 1f;

    [SerializeField]
    private float followLerpSpeed = 1f;

    [SerializeField]
    private GameObject followTarget;

    private float bobYposition;
    private float angle;

    Vector3 localOffsetPosition;
    

    void Start()
    {
        // Runs once in Start: turns cycles per second into radians per second, so a value of 1
        // gives one bob cycle a second.
        frequency *= UnityEngine.Mathf.PI * 2;
        bobYposition = transform.localPosition.y; 
        localOffsetPosition = transform.localPosition; 
    }

    void Update()
    {
        angle += Time.deltaTime * frequency;
        Vector3 targetPosition = followTarget.transform.position;
        bobYposition = bobAmplitude * UnityEngine.Mathf.Sin(angle);
        targetPosition.y += bobYposition;
        // The lerp factor depends on frame time, so the lag shifts a little with frame rate.
        transform.position = Vector3.Lerp(transform.position, targetPosition , Time.deltaTime * followLerpSpeed);

    }
}
