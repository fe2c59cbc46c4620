/*
 * Holds the player's shared movement data and runs a state machine built from Ref_PlayerStates:
 * Awake starts it in Falling, and Update passes each frame to the current state's UpdateStates.
 * The states call back into this component to read input, change velocity, turn the body and
 * camera target, and move the CharacterController. They raise the jump and dodge events through
 * the Invoke methods. velocity is kept in the player's local frame (x right, z forward, y world
 * up), and only ClampAndApplyVelocity turns it into world motion.
 */
using System;
using UnityEngine;

public class PlayerState_Context : MonoBehaviour
{
    public PlayerState currentState;
    public Ref_PlayerStates playerStates;
    // components
    public Player_Input input;
    public CharacterController characterController { get; private set; }

    [Header("Walk Sprint Settings")]
    [SerializeField] private float acceleration = 30.0f;
    public float maxWalkSpeed = 5.0f;
    [HideInInspector]
    public float currentMaxSpeed;

    [Header("Sprinting Settings")]
    public float maxSprintSpeed = 10.0f;

    [Header("Jump Settings")]
    [SerializeField] private float maxJumpHeight = 1.0f;
    [SerializeField] private float maxJumpeTime = 0.5f;
    public float fallMultiplier = 2.0f;
    [HideInInspector] public float gravityGrounded = -0.05f;
    /// <summary>
    /// Awake replaces this inspector default through SetupJumpVariables, so only maxJumpHeight and
    /// maxJumpeTime decide the fall rate.
    /// </summary>
    [HideInInspector] public float gravity = -9.8f;

    [Header("Dodge Settings")]
    [Range(0.0f, 20.0f)]
    public float dodgeSpeed = 7.5f;
    public float dodgeDuration = 1.0f;

    /// <summary>
    /// The planar parts are local axes, read by MoveInPlane, the Decellurate methods and the
    /// percent getters; y is the vertical speed the states write each frame.
    /// </summary>
    [HideInInspector] public Vector3 velocity;
    [HideInInspector] public float initialJumpeVelocity;

    [Header("Attacks")]
    public IAttack currentAttack;


    [Header("Camera/Look Settings")]
    [SerializeField] private GameObject cameraFollowTarget;
    [SerializeField] private float rotationSpeed = 180.0f;
    [SerializeField] private float maxVerticalAngle = 30.0f;
    [SerializeField] private float minVerticalAngle = -30.0f;

    private float horizontalAngle;  // Y axis
    private float verticalAngle;    // X axis

    public bool strafing { get; private set; }

    public event EventHandler OnJump;
    public event EventHandler OnJumpEnd;
    public event EventHandler OnStartDodgeRoll;
    public event EventHandler OnEndDodgeRoll;
    /// <summary>
    /// Components are fetched before the states are built because the state objects reach them
    /// through this context. Jump gravity is computed last, which is early enough because states
    /// read it only from Update onward.
    /// </summary>
    private void Awake()
    {
        input = GetComponent<Player_Input>();
        characterController = GetComponent<CharacterController>();
        playerStates = new Ref_PlayerStates(this);
        currentState = playerStates.states[PlayerStates.Falling];
        currentState.EnterState();

        currentMaxSpeed = maxWalkSpeed;

        horizontalAngle = 0.0f;
        verticalAngle = 0.0f;

        SetupJumpVariables();
    }

    private void Update()
    {
        currentState.UpdateStates();
    }

    void SetupJumpVariables()
    {
        // Half the jump time is spent rising. With height 1 and time 0.5: timeToApex is 0.25,
        // gravity is -2/0.0625 = -32, and launch speed is 2/0.25 = 8, which climbs exactly 1 unit
        // (8²/(2·32)). maxJumpeTime must be nonzero, or both values become infinite.
        float timeToApex = maxJumpeTime / 2.0f;
        gravity = (-2 * maxJumpHeight) / Mathf.Pow(timeToApex, 2);
        initialJumpeVelocity = (2 * maxJumpHeight) / timeToApex;
    }

    public void InvokeJump() => OnJump?.Invoke(this, EventArgs.Empty);
    public void InvokeJumpEnd() => OnJumpEnd?.Invoke(this, EventArgs.Empty);
    public void InvokeDodge() => OnStartDodgeRoll?.Invoke(this, EventArgs.Empty);
    public void InvokeDodgeEnd() => OnEndDodgeRoll?.Invoke(this, EventArgs.Empty);
    /// <summary>
    /// Ratio of local sideways speed to sprint speed, so walking at 5 with a sprint speed of 10
    /// gives 0.5; the sign gives the direction.
    /// </summary>
    public float GetLeftRightVelocityPercent()
        => velocity.x / maxSprintSpeed;

    public float GetForwardBackwardPercent()
        => velocity.z / maxSprintSpeed;

    public void SetPlayerRotationToVelocity()
    {
        // Uses the controller's world-space velocity from its last Move, with the vertical part
        // removed so the body only yaws; with no planar motion the direction normalizes to zero.
        Vector3 direction = characterController.velocity;
        direction.y = 0.0f;
        transform.forward = direction.normalized;

        // keeps camera facing transform
        cameraFollowTarget.transform.rotation = Quaternion.Euler(verticalAngle, horizontalAngle, 0.0f);
    }

    public void LockCameraHorizontalRotationToPlayerRotation()
    {
        // forward rotates first so offset horizontalAngle to avoid camera rotation
        horizontalAngle = Quaternion.LookRotation(transform.forward, Vector3.up).eulerAngles.y;
        // keeps camera facing transform
        cameraFollowTarget.transform.rotation = Quaternion.Euler(verticalAngle, horizontalAngle, 0.0f);
    }

    public void HorizontalCameraRotation()
    {
        horizontalAngle += input.mouseDeltaX * rotationSpeed * Time.deltaTime;
        // Pitch is written as zero here; VerticalCameraRotation, called right after in
        // MovementMode_Strafing, puts the stored pitch back. With mouse delta 2, speed 180 and a
        // 0.02 s frame, yaw grows by 7.2 degrees.
        cameraFollowTarget.transform.rotation = Quaternion.Euler(0.0f, horizontalAngle, 0.0f);
    }

    public void VerticalCameraRotation()
    {
        // Subtracting makes a positive mouse delta tilt the view up, since a negative X angle
        // pitches up in Unity; the clamp holds pitch within the set range, ±30 degrees by default.
        verticalAngle -= input.mouseDeltaY * rotationSpeed * Time.deltaTime;
        verticalAngle = Mathf.Clamp(verticalAngle, minVerticalAngle, maxVerticalAngle);
        cameraFollowTarget.transform.rotation = Quaternion.Euler(verticalAngle, horizontalAngle, 0.0f);
    }

    /// <summary>
    /// Movement runs before the camera turns, so the body faces the camera heading from the
    /// previous frame.
    /// </summary>
    public void MovementMode_Strafing()
    {
        WalkAndStrafe();
        HorizontalCameraRotation();
        VerticalCameraRotation();
    }

    // handles walking and strafing
    public void WalkAndStrafe()
    {
        MoveInPlane();

        // The flattened camera forward stays nonzero as long as the pitch limits stay short of ±90
        // degrees; the body then yaws to match the camera, so local z is camera-forward.
        Vector3 updatedForward = cameraFollowTarget.transform.forward;
        updatedForward.y = 0.0f;

        transform.forward = updatedForward; // rotates player with camera
    }

    // handles orientation and velocity in xz plane
    public void MoveInPlane()
    {
        // Only an axis with no input is braked; an axis with input just accumulates acceleration.
        // With acceleration 30 and a 0.02 s frame, full input adds 0.6 per frame.
        if (input.WASD.x == 0)
        {
            DecellurateX();
        }

        if (input.WASD.y == 0)
        {
            DecellurateZ();
        }

        // update velocity
        velocity += new Vector3(acceleration * input.WASD.x * Time.deltaTime, 0.0f, acceleration * input.WASD.y * Time.deltaTime);
    }

    public void DecellurateX()
    {
        // Below 0.2, or below one braking step when that is larger, the axis snaps to zero so
        // braking cannot overshoot and oscillate around zero.
        float snapThreshold = Mathf.Max(0.2f, acceleration * Time.deltaTime * Mathf.Abs(velocity.normalized.x));
        if (Mathf.Abs(velocity.x) < snapThreshold)
        {
            velocity.x = 0;
            return;
        }

        // Braking is split by direction: for velocity (3, -0.05, 4) the x share is about 0.6, so x
        // loses 30·0.02·0.6 = 0.36 this frame while z loses about 0.48, and both slow in
        // proportion.
        velocity.x += acceleration * Time.deltaTime * -velocity.normalized.x;
    }

    public void DecellurateZ()
    {
        // Mirrors DecellurateX on z, with the same snap-to-zero rule and a braking step sized by
        // z's share of the normalized velocity.
        float snapThreshold = Mathf.Max(0.2f, acceleration * Time.deltaTime * Mathf.Abs(velocity.normalized.z));
        if (Mathf.Abs(velocity.z) < snapThreshold)
        {
            velocity.z = 0;
            return;
        }

        velocity.z += acceleration * Time.deltaTime * -velocity.normalized.z;
    }

    public void ClampAndApplyVelocity()
    {
        // clamp velocity to max speed
        velocity.x = Mathf.Clamp(velocity.x, -currentMaxSpeed, currentMaxSpeed);
        // Each axis is clamped on its own, so diagonal input can reach about 1.41 times the limit
        // (5 and 5 give about 7.07). The clamped values are stored back, so a lower limit after
        // sprinting cuts speed at once.
        velocity.z = Mathf.Clamp(velocity.z, -currentMaxSpeed, currentMaxSpeed);

        // move calculations
        Vector3 translate = (velocity.x * transform.right + velocity.z * transform.forward + velocity.y * Vector3.up) * Time.deltaTime;
        // Local x and z are mapped onto the body's current right and forward vectors while y stays
        // world up, then scaled by the frame time into a displacement.
        characterController.Move(translate);
    }
    // move calculations
    public void ApplyVelocity(Vector3 velocity)
    {
        // The parameter is world-space and unclamped, and the velocity field is left untouched, so
        // a state can move the player without changing its stored velocity.
        Vector3 translate = velocity * Time.deltaTime;
        characterController.Move(translate);
    }
}
