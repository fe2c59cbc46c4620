/*
 * Keeps this object facing one chosen player camera and hides lookObject while that camera is
 * inactive. Start resolves the enum choice to a camera object once. Update then switches between
 * following and disabled states, toggling lookObject only when the state changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Look_At_Camera : MonoBehaviour
{
    private enum State { FOLLOW, DISABLED }
    /// <summary>
    /// Starts as FOLLOW, the enum default, so the first frame turns toward the camera before
    /// checking whether it is active.
    /// </summary>
    private State state;



    public Camera_Ref.PlayerCameras camera;
    private GameObject targetCamera;

    [SerializeField] GameObject lookObject;

    // Start is called before the first frame update
    void Start()
    {
        switch (camera)
        {
            case Camera_Ref.PlayerCameras.FOLLOW:
                targetCamera = Camera_Ref.Follow_Camera; break;

            case Camera_Ref.PlayerCameras.AIMING:
                targetCamera = Camera_Ref.Aiming_Camera; break;
        }
    }


    // Update is called once per frame
    public void Update()
    {
        switch (state)
        {
            case State.FOLLOW:
                transform.LookAt(targetCamera.transform);
                if(targetCamera.activeSelf == false)
                {
                    state = State.DISABLED;
                    lookObject.SetActive(false);
                }
                break;

            case State.DISABLED:
                if(targetCamera.activeSelf == true)
                {
                    state = State.FOLLOW;
                    lookObject.SetActive(true);
                }
                break;
        }
    }
}
