/*
 * Moves a CharacterController from Player_Input. Input events change the movement mode and the
 * sprint and block flags. Each Update dispatches on state, runs the current mode's movement, then
 * applies gravity and ends a jump on landing. Planar velocity is kept in body-local space, with x
 * right and z forward, while y is world up, and it becomes a world displacement only when applied.
 * Attacks plug in through currentAttack, whose start and end events switch the mode into and out
 * of ATTACKING once SetAttackListeners has subscribed them.
 */
using System;
using UnityEngine;


public class Player_Controller : MonoBehaviour
{
    [Header("Jump Settings")]
    [SerializeField] private float maxJumpHeight = 1.0f;

    [SerializeField] private float maxJumpeTime = 0.5f;
    [SerializeField] private float fallMultiplier = 2.0f;
    /// <summary>
    /// Downward speed used while grounded, so each Move still presses into the ground.
    /// </summary>
    float gravityGrounded = -0.05f;
    /// <summary>
    /// Overwritten in Start by SetupJumpVariables, which derives it from the jump settings.
    /// </summary>
    float gravity = -9.8f;

    public enum MovementMode
    {
        STANDARD,
        PRECISION,
        DODGING,
        ATTACKING
    }

    public enum State
    {
        GROUNDED,
        IN_AIR,
        STUNNED
    }

    private Player_Input input;
    private CharacterController characterController;

    public MovementMode movementMode { get; private set; }
    public State state { get; private set; }

    [Header("Walk Sprint Settings")]
    [SerializeField] private float acceleration;
    [SerializeField] private float maxWalkSpeed;
    [SerializeField] private float maxSprintSpeed;
    private float currentMaxSpeed;
    /// <summary>
    /// Planar axes are body-local while y is world vertical; ApplyVelocity converts the whole
    /// vector to world space.
    /// </summary>
    private Vector3 velocity;
    private bool sprinting;

    [Header("Blocking Settings")]
    [SerializeField] private float blockWalkingSpeed;
    [SerializeField] private float blockSprintSpeed;
    public event EventHandler OnStartBlocking;
    public event EventHandler OnEndBlocking;
    public bool strafing { get; private set; }

    private bool isJumping;
    private float initialJumpeVelocity;

    #region Events

    public event EventHandler OnJump;
    public event EventHandler OnJumpEnd;
    public event EventHandler OnStartDodgeRoll;
    public event EventHandler OnEndDodgeRoll;

    #endregion

    [Header("Dodge Settings")]
    [SerializeField][Range(0,20)] float dodgeSpeed;
    [SerializeField] private float dodgeCooldown;

    [Header("Attacks")]
    public IAttack currentAttack;

    #region DODDGE
    /// <summary>
    /// Seconds spent in the current roll; the roll ends once this passes dodgeCooldown.
    /// </summary>
    private float dodgeTimer;
    /// <summary>
    /// World-space roll velocity fixed when the roll starts, so turning the body mid-roll does not
    /// steer it.
    /// </summary>
    Vector3 currentDodgeVelocity;
    #endregion

    #region Private Variables
    /// <summary>
    /// Look settings
    /// </summary>
    [Header("Camera/Look Settings")]
    [SerializeField] private GameObject cameraFollowTarget;
    [SerializeField] private float rotationSpeed;
    [SerializeField] private float maxVerticalAngle;
    [SerializeField] private float minVerticalAngle;
    /// <summary>
    /// Camera yaw and pitch in degrees, accumulated from the mouse and written to
    /// cameraFollowTarget.
    /// </summary>
    private float horizontalAngle, verticalAngle;
    #endregion


    void Start()
    {
        currentMaxSpeed = maxWalkSpeed;
        // Both components are looked up on this same GameObject; without Player_Input the
        // subscriptions below throw.
        input = GetComponent<Player_Input>();
        characterController = GetComponent<CharacterController>();
        horizontalAngle = 0f;
        verticalAngle = 0f;
        input.OnRightClickDown += OnMouseRightClickDown;
        input.OnRightClickUp += OnMouseRightClickUp;
        input.OnSpacebarDown += OnSpaceBarDown;
        input.OnShiftKeyDown += OnShiftKeyDown;
        input.OnShiftKeyUp += OnShiftKeyUp;
        SetupJumpVariables();
    }

    private void SetupJumpVariables()
    {
        // Reaching the apex takes half the jump time, and the two values solve the jump kinematics
        // for it. With the defaults 1 and 0.5, t = 0.25 s, gravity = -2 / 0.0625 = -32 and the
        // initial velocity = 2 / 0.25 = 8 units per second.
        float timeToApex = maxJumpeTime / 2;
        gravity = (-2 * maxJumpHeight) / Mathf.Pow(timeToApex, 2);
        initialJumpeVelocity = (2 * maxJumpHeight) / timeToApex;
    }

    public void SetAttackListeners()
    {
        // Requires currentAttack to be set; these handlers switch this controller into and out of
        // ATTACKING.
        currentAttack.OnAttackStart += OnStartAttack;
        currentAttack.OnAttackEnd += OnEndAttack;
    }

    public void RemoveAttackListeners()
    {
        // Must run while currentAttack still refers to the attack given to SetAttackListeners, or
        // that attack keeps these handlers.
        currentAttack.OnAttackStart -= OnStartAttack;
        currentAttack.OnAttackEnd -= OnEndAttack;
    }

    void Update()
    {
        // Only GROUNDED runs player movement, IN_AIR only advances an active attack, and gravity
        // below applies in every state.
        switch (state)
        {
            case State.GROUNDED:GroundedModeController();break;
            case State.IN_AIR:if(MovementMode.ATTACKING==movementMode)currentAttack.Attack();break;
            case State.STUNNED:break;
        }

        HandleGravity();

        // Checked after gravity, so landing clears the flag and raises OnJumpEnd once.
        if (isJumping && characterController.isGrounded)
        {
            isJumping = false;
            OnJumpEnd?.Invoke(this, EventArgs.Empty);
        }
    }

    void HandleGravity()
    {
        if (characterController.isGrounded)
        {
            velocity.y = gravityGrounded;
            return;
        }

        float modifier=1;
        // Falling, or releasing space while rising, applies fallMultiplier, so a short press gives
        // a lower jump; with gravity -32 and multiplier 2 the pull becomes -64 per second squared.
        if (velocity.y < 0 || !input.isSpacebarDown)
        {
            modifier = fallMultiplier;
        }

        velocity.y +=  gravity * Time.deltaTime * modifier;

    }

    void GroundedModeController()
    {
        switch (this.movementMode)
        {
            // STANDARD and PRECISION move the same way and differ only in currentMaxSpeed, which
            // SetMaxSpeed picks from the blocking and sprint flags.
            case MovementMode.STANDARD: MovementMode_Strafing(); ClampAndApplyVelocity(); break;
            case MovementMode.PRECISION: MovementMode_Strafing(); ClampAndApplyVelocity(); break;
            case MovementMode.DODGING:
                HorizontalCameraRotation(); 
                VerticalCameraRotation();
                dodgeTimer += Time.deltaTime;
                ApplyDodgeVelocity();
                // dodgeCooldown acts as the roll's length in seconds. After it, one normal
                // movement step runs, and the mode returns to PRECISION if blocking is still held,
                // otherwise to STANDARD.
                if (dodgeTimer > dodgeCooldown)
                {
                    MovementMode_Strafing();
                    OnEndDodgeRoll?.Invoke(this, EventArgs.Empty);
                    dodgeTimer = 0;
                    if (strafing) movementMode = MovementMode.PRECISION; else movementMode = MovementMode.STANDARD;
                }
                break;
            // While attacking, no keys add or remove speed, so the last velocity carries on,
            // clamped to currentMaxSpeed, which the attack may set through SetMaxSpeedFromAttack.
            case MovementMode.ATTACKING: currentAttack.Attack();ClampAndApplyVelocity(); break;

        }
    }

    /// <summary>
    /// similar to resident evil, you move in the direction forward
    /// </summary>
    public void MovementMode_ForwardBackward()
    {
        // A/D turn the body instead of strafing, and the camera yaw follows the body.
        Walk();
        LockCameraHorizontalRotationToPlayerRotation();
        VerticalCameraRotation();
    }

    /// <summary>
    /// in this movement the character strafes when going sideways
    /// </summary>
    public void MovementMode_Strafing()
    {
        // Movement follows camera yaw because WalkAndStrafe turns the body to face the camera's
        // flattened forward.
        WalkAndStrafe();
        HorizontalCameraRotation();
        VerticalCameraRotation();
    }

    public void StopMovement()
    {
        velocity = Vector3.zero;
    }

    void MoveForwardAndBackWards()
    {
        // Sideways speed always brakes here since A/D only turn; forward speed brakes only when
        // neither W nor S is held.
        DecellurateX();
        if (input.WASD.y == 0)
        {
            DecellurateZ();
        }

            velocity += new Vector3(0, 0, acceleration * input.WASD.y * Time.deltaTime);


    }

    void MoveInPlane()
    {
        // Each axis brakes only while its keys are released. A held key adds acceleration times
        // deltaTime each frame, for example 10 × 0.02 = 0.2 units per second.
        if (input.WASD.x == 0)
        {
            DecellurateX();
        }
        if (input.WASD.y == 0)
        {
            DecellurateZ();
        }


        velocity += new Vector3(acceleration * (input.WASD.x *Time.deltaTime), 0, acceleration * (input.WASD.y * Time.deltaTime));
        
    }

    public void Walk()
    {
        MoveForwardAndBackWards();
        transform.rotation *= Quaternion.Euler(0, input.WASD.x * rotationSpeed * Time.deltaTime, 0);
    }

    public void WalkAndStrafe()
    {
        MoveInPlane();
        Vector3 newDir = cameraFollowTarget.transform.forward;
        newDir.y = 0;
        transform.forward = newDir;
    }

    void ApplyDodgeVelocity()
    {
        // currentDodgeVelocity is already in world space, so it is only scaled to this frame's
        // displacement.
        Vector3 finalVelocity = currentDodgeVelocity* Time.deltaTime;
        characterController.Move(finalVelocity);
    }

    void ApplyVelocity()
    {
        // Maps local x and z onto the body's current right and forward axes and scales by
        // deltaTime, since Move takes a displacement.
        Vector3 finalVelocity = ( velocity.x * transform.right + velocity.z * transform.forward + velocity.y * Vector3.up ) * Time.deltaTime;
        characterController.Move(finalVelocity);
    }

    void ClampInPlaneVelocity()
    {
        // Axes are clamped separately, so diagonal speed can reach about 1.41 times the limit: a
        // limit of 5 allows (5, 5), about 7.07.
        velocity.x = Mathf.Clamp(velocity.x, -currentMaxSpeed, currentMaxSpeed);
        velocity.z = Mathf.Clamp(velocity.z, -currentMaxSpeed, currentMaxSpeed);
    }

    public void DecellurateX()
    {
        // Below 0.2 units per second, or below one braking step when that is larger, the axis
        // snaps to zero so braking cannot overshoot and jitter around zero.
        float snapThreshold = Mathf.Max(0.2f, acceleration * Time.deltaTime * Mathf.Abs(velocity.normalized.x));
        if (Mathf.Abs(velocity.x) < snapThreshold)
        {
            velocity.x = 0;
            return;
        }

        // Braking is split by the normalized velocity, so for planar velocity (3, 0, 4) x loses
        // 0.6 of a step and z loses 0.8, slowing along the line of motion.
        velocity.x += acceleration * Time.deltaTime * -velocity.normalized.x;


    }

    public void DecellurateZ()
    {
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
        ClampInPlaneVelocity();
        ApplyVelocity();
    }

    void SetMaxSpeed()
    {
        // An attack's limit from SetMaxSpeedFromAttack stays in force until the mode leaves
        // ATTACKING.
        if (movementMode == MovementMode.ATTACKING) return;
        // Blocking chooses between the two block speeds, otherwise between the walk and sprint
        // speeds, each by the sprint flag.
        if (strafing)
        {
            if (sprinting)
            {
                currentMaxSpeed = blockSprintSpeed;
                return;
            }
            currentMaxSpeed = blockWalkingSpeed;
            return;
        }
        if (sprinting)
        {
            this.currentMaxSpeed = maxSprintSpeed;
            return;
        }

        this.currentMaxSpeed = maxWalkSpeed;
    }

    private void OnStartAttack(object Sender, EventArgs e)
    {
        movementMode = MovementMode.ATTACKING;
    }
    private void OnEndAttack(object Sender, EventArgs e)
    {
        CancelAttack();
    }

    public void CancelAttack()
    {
        // The mode changes before SetMaxSpeed, which would return early while still ATTACKING.
        if (strafing)
        {
            movementMode = MovementMode.PRECISION;
            SetMaxSpeed();
            return;
        }
        movementMode = MovementMode.STANDARD;
        SetMaxSpeed();
    }

    public void SetMaxSpeedFromAttack(float maxSpeed)
    {
        currentMaxSpeed = maxSpeed;
    }

    private void OnShiftKeyDown(object sender, EventArgs e)
    {
        sprinting = true;
        SetMaxSpeed();
    }

    private void OnShiftKeyUp(object sender, EventArgs e)
    {
        sprinting = false;
        SetMaxSpeed();
    }

    private void OnMouseRightClickDown(object sender, EventArgs e)
    {
        // Set even mid-attack, so CancelAttack returns to PRECISION if blocking is still held when
        // the attack ends.
        strafing = true;
        // Raised even during an attack, as its release always raises OnEndBlocking.
        OnStartBlocking?.Invoke(this, EventArgs.Empty);
        if (movementMode == MovementMode.ATTACKING) return;
        

        movementMode = MovementMode.PRECISION;
        SetMaxSpeed();
    }
    private void OnMouseRightClickUp(object sender, EventArgs e)
    {
        // Only PRECISION drops back here; a roll or attack in progress reads the cleared strafing
        // flag when it finishes.
        if (movementMode == MovementMode.PRECISION)
        {
            movementMode = MovementMode.STANDARD;
        }

        OnEndBlocking?.Invoke(this, EventArgs.Empty);
        strafing = false;

        SetMaxSpeed();
    }

    void OnSpaceBarDown(object sender, EventArgs e)
    {
        // Space jumps in STANDARD and rolls while blocking in PRECISION; rolling or attacking
        // ignores it.
        if (state != State.GROUNDED) return;
        switch (movementMode)
        {
            case MovementMode.STANDARD: Jump();			break;
            case MovementMode.PRECISION:DodgeRoll();	break;
        }
        
    }

    public float GetLeftRightVelocityPercent()
    {
        // Signed fraction of sprint speed on the local sideways axis, for example 3 / 6 = 0.5;
        // negative values mean left.
        return velocity.x / maxSprintSpeed;
    }
    public float GetForwardBackwardPercent()
    {
        return velocity.z / maxSprintSpeed;
    }


    void Jump()
    {
       
        // isJumping blocks a second jump until Update sees the controller grounded again.
        if (!isJumping && characterController.isGrounded)
        {
            velocity.y = initialJumpeVelocity;
            isJumping = true;
            OnJump?.Invoke(this, EventArgs.Empty);

        }
    }
    void DodgeRoll()
    {
        if (movementMode == MovementMode.DODGING || state == State.IN_AIR) return;

        movementMode = MovementMode.DODGING;

    
        // The direction comes from the keys in body space and is normalized, so diagonals also
        // roll at dodgeSpeed. With no keys held it is zero, and only the grounded downward push
        // remains.
        Vector3 playerExpectedDodgeDirection = transform.forward * input.WASD.y + transform.right * input.WASD.x ;
        currentDodgeVelocity = dodgeSpeed * playerExpectedDodgeDirection.normalized + gravityGrounded* Vector3.up;
        // Moving once right away gives characterController.velocity the roll direction before
        // SetPlayerRotationToVelocity reads it.
        ApplyDodgeVelocity();
        SetPlayerRotationToVelocity();
        OnStartDodgeRoll?.Invoke(this, EventArgs.Empty);
    }
    public void SetPlayerRotationToVelocity()
    {

        Vector3 targetForward = characterController.velocity;
        targetForward.y = 0;
        // With no planar velocity, as in a roll with no movement keys, the body keeps its facing.
        if (targetForward.normalized != Vector3.zero)
            transform.forward = targetForward.normalized;
        // Reapplies the stored camera angles after the body turns.
        cameraFollowTarget.transform.rotation = Quaternion.Euler(verticalAngle, horizontalAngle, 0);

    }

    public void LockCameraHorizontalRotationToPlayerRotation()
    {
        // Storing the body yaw lets later mouse rotation continue from it.
        horizontalAngle = Quaternion.LookRotation(transform.forward).eulerAngles.y;
        cameraFollowTarget.transform.rotation = Quaternion.Euler(verticalAngle, horizontalAngle, 0);
    }


    public void HorizontalCameraRotation()
    {
        // Rotate camera horizontally based on mouse movement
        horizontalAngle += input.mouseDeltaX * rotationSpeed * Time.deltaTime;
        // Writes pitch 0; every caller in this class runs VerticalCameraRotation next, which
        // rewrites the rotation with the stored pitch.
        cameraFollowTarget.transform.rotation = Quaternion.Euler(0, horizontalAngle, 0);
    }
    public void VerticalCameraRotation()
    {
        // Rotate camera vertically based on mouse movement
        verticalAngle -= input.mouseDeltaY * rotationSpeed * Time.deltaTime;
        verticalAngle = Mathf.Clamp(verticalAngle, minVerticalAngle, maxVerticalAngle); // Clamp vertical angle to prevent over-rotation
        cameraFollowTarget.transform.rotation = Quaternion.Euler(verticalAngle, horizontalAngle, 0);

    }



}
