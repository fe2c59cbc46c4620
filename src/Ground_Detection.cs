/*
 * Tracks whether the object stands on ground by casting a ray down every physics step, and raises
 * an event only when that state flips. Separately, Update can re-broadcast the current state at a
 * fixed interval whether or not it changed. The grounded flag starts false, so the first hit
 * raises OnGroundedChangedToTrue.
 */
using UnityEngine;

public class Ground_Detection : MonoBehaviour
{
    [SerializeField] private LayerMask groundMask;
    [Range(0, 1)]
    [SerializeField] private float groundDetectionDistance;
    [Range(0, 5), SerializeField] private bool broadCastGrounded=true;
    [SerializeField] private float groundedUpdateBroadCastRate;

    private float groundedTimer;
    [field: SerializeField] public bool grounded { get; private set; }

    public float groundYValue;

    public event System.EventHandler OnGroundedChangedToTrue;

    public event System.EventHandler OnGroundedChangedToFalse;

    public class EventArgsOnGroundedBroadCasted : System.EventArgs
    {
        public bool isGrounded;
    }

    public event System.EventHandler<EventArgsOnGroundedBroadCasted> OnGroundedBroadCasted;
    private void Update()
    {
        if (broadCastGrounded)
        {
            // The timer resets to zero instead of subtracting the rate, so any time past the rate
            // is dropped at each broadcast.
            groundedTimer += Time.deltaTime;
            if (groundedTimer > groundedUpdateBroadCastRate)
            {
                groundedTimer = 0;
                EventArgsOnGroundedBroadCasted broadCastEventArgs = new EventArgsOnGroundedBroadCasted();
                broadCastEventArgs.isGrounded = grounded;

                OnGroundedBroadCasted?.Invoke(this, broadCastEventArgs);
            }
        }
    }

    private void ChangeGroundedToTrue()
    {
        grounded = true;
        OnGroundedChangedToTrue?.Invoke(this, System.EventArgs.Empty);
    }

    private void ChangeGroundedToFalse()
    {
        grounded = false;
        OnGroundedChangedToFalse?.Invoke(this, System.EventArgs.Empty);
    }

    private void FixedUpdate()
    {
        RaycastHit hit;
        // The ray starts 1 - groundDetectionDistance above the pivot and is one unit long, so it
        // reaches groundDetectionDistance below the pivot. Example: a distance of 0.2 starts the
        // ray 0.8 above the pivot and ends it 0.2 below.
        if (Physics.Raycast(transform.position+Vector3.up*(1 - groundDetectionDistance),Vector3.down ,out hit, 1f, groundMask))
        {
            // Stores the y of the hit object's pivot, not of the hit point, so ground whose pivot
            // is offset from its surface gives that pivot's height.
            groundYValue = hit.transform.position.y;

            if (grounded == false)
            {
                ChangeGroundedToTrue();
                return;
            }
        }
        else
        {
            if (grounded == true)
            {
                ChangeGroundedToFalse();
                return;
            }
        }
    }


   
}
