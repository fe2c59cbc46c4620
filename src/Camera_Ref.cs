/*
 * Publishes the two cameras assigned in the inspector as static properties during Awake, so other
 * scripts can reach them without holding a reference.
 */
using UnityEngine;

public class Camera_Ref : MonoBehaviour
{
    [SerializeField] GameObject followCamera;
    [SerializeField] GameObject AimingCamera;
    public static GameObject Follow_Camera { get; private set; }
    public static GameObject Aiming_Camera { get; private set; }

    public enum PlayerCameras{
        FOLLOW, AIMING
    }

    private void Awake()
    {
        Follow_Camera = followCamera;
        Aiming_Camera = AimingCamera;
    }


}
