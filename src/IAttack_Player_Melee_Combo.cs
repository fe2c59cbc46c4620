/*
 * A multi-step melee combo. Start subscribes to left clicks, hands the step list to the animator
 * for speeds, and prebuilds one visual effect per step. StartAttack checks the allowed states and
 * movement modes, then marks the attack running, caps move speed and sets animator layers. Attack
 * advances the current step's timer by Time.deltaTime on each call through wind-up, active and
 * recovery. A hurt box exists only while active, and its trigger damages ColliderHealth
 * components. The end of recovery moves to the next step with wrap-around and schedules a combo
 * reset.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.VFX;

public class IAttack_Player_Melee_Combo : MonoBehaviour, IAttack
{
    [Header("Allowed States and Movement Modes")]
    [SerializeField] private Player_Controller.State[] states;
    [SerializeField] private Player_Controller.MovementMode[] movementModes;

    [Header("Hitable Targets")]
    [SerializeField] private LayerMask attackMask;
    [SerializeField] private float attackMoveSpeed;
    [Header("Define Different Attacks")]
    [SerializeField] private AttackStruct[] attacks;
    [SerializeField] private GameObject attackEffect;

    [Header("Combo Settings")]
    [SerializeField] private float comboResetTime;
    private bool attacking;
    private int currentAttack;
    /// <summary>
    /// Parallel to attacks: entry i is the prebuilt effect for step i.
    /// </summary>
    private List<VisualEffect> attackEffectGameobjectList;


    [Serializable]
    public struct AttackStruct
    {
        [Header("Animation Settings")]
        public AnimationClip animationClip;
        public float duration;
        public bool canMove;
        public Player_Animator.AnimationArmLayer armLayer;
        public Player_Animator.AnimationLegLayer legLayer;

        [Header("Effect Settings")]
        public float arcAngle;
        public float rotationSpeed;
        [Header("Attack Settings")]
        public float damage;

        /// <summary>
        /// Both thresholds are fractions of duration. For example, duration 1.0, wind-up 0.3 and
        /// active 0.6 give a hurt box from 0.3 s to 0.6 s and recovery until 1.0 s.
        /// </summary>
        [Range(0, 1)] public float windUpThreshold;
        [Range(0, 1)] public float activeThreshold;
        public Vector3 attackEffectOffset;
        public Vector3 hitBoxDimensions;
        public LayerMask hitMask;


        /// <summary>
        /// Elapsed time of this step. Because the struct sits in an array, it is updated through
        /// attacks[currentAttack], never through a copy.
        /// </summary>
        [HideInInspector] public float timer;
    }
    private Player_Input input;
    private Player_Controller playerController;
    private Player_Animator playerAnim;
    private GameObject hurtBox;
    public event EventHandler OnAttackStart;
    public event EventHandler OnAttackEnd;
    /// <summary>
    /// Names of exposed properties on the visual effect graph.
    /// </summary>
    const string LIFETIME = "LifeTime";
    const string ROTATIONSPEED = "RotationSpeed";

    enum AttackState { WINDUP, ACTIVE, RECOVERY, TRANSITION }
    AttackState attackState;
    public void Init(GameObject firePoint)
    {
    }

    public float GetDuration()
    {
        // Reports only the first step's duration.
        return attacks[0].duration;
    }

    void Start()
    {
        playerController = GetComponentInParent<Player_Controller>();

        input = GetComponentInParent<Player_Input>();
        input.OnLeftClickDown += new EventHandler(OnLeftMouseDown);

        playerAnim = GetComponentInParent<Player_Animator>();
        playerAnim.SetComboAnimationSpeeds(attacks);

        // Effects are built once here, one per step, and only played later.
        SpawnCurrentEffect();
    }

    private void OnDestroy()
    {
        input.OnLeftClickDown -= new EventHandler(OnLeftMouseDown);
    }
    public int GetComboNumber()
    {
        return currentAttack;
    }
    void OnLeftMouseDown(object sender, EventArgs e)
    {
        if (!attacking) StartAttack();
    }

    public void StartAttack()
    {
        bool correctState = false;
        // correctState ends up true if any allowed state matches. An empty array blocks every
        // attack; the movement mode loop below works the same way.
        foreach (Player_Controller.State state in states)
        {
            if (playerController.state == state)
            {
                correctState = true;
            }
        }
        bool correctMovementMode = false;
        foreach (Player_Controller.MovementMode move in movementModes)
        {
            if (playerController.movementMode == move)
            {
                correctMovementMode = true;
            }
        }
        if (correctState && correctMovementMode && !attacking)
        {
            attacking = true;
            OnAttackStart?.Invoke(this, EventArgs.Empty);
            playerController.SetMaxSpeedFromAttack(attackMoveSpeed);
            playerAnim.SetAnimatorLayers(attacks[currentAttack].armLayer, attacks[currentAttack].legLayer);

            // Cancels the pending ResetCombo from the previous step, so a quick follow-up
            // continues the chain instead of restarting it.
            CancelInvoke();
        }
    }
    void SpawnHurtBox(AttackStruct attackStats)
    {
        attackEffectGameobjectList[currentAttack].Play();

        Vector3 offSet;
        // The offset is read in the parent's axes: z forward, x right, y up. For example, (0, 1,
        // 2) places the box 2 units ahead and 1 unit up.
        offSet = attackStats.attackEffectOffset.z * transform.parent.forward
            + attackStats.attackEffectOffset.x * transform.parent.right
            + attackStats.attackEffectOffset.y * transform.parent.up;

        // A new hurt box is built for each active phase and destroyed when that phase ends.
        hurtBox = new GameObject("HurtBox");
        hurtBox.transform.parent = transform;
        hurtBox.transform.position = transform.position + offSet;
        hurtBox.transform.rotation = transform.rotation;
        BoxCollider hurt = hurtBox.AddComponent<BoxCollider>();
        hurt.size = attackStats.hitBoxDimensions;
        hurt.isTrigger = true;
        // Including hitMask and excluding its complement limits the trigger to the hitMask layers.
        hurt.includeLayers = attackStats.hitMask;
        hurt.excludeLayers = ~attackStats.hitMask;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.TryGetComponent<ColliderHealth>(out ColliderHealth col))
        {
            // Damage uses the current step's value and pushes along this object's forward axis.
            col.Damage(attacks[currentAttack].damage, transform.forward);
        }
    }

    public void Attack()
    {
        // Written through the array index, so the stored struct itself advances.
        attacks[currentAttack].timer += Time.deltaTime;
        if (attacks[currentAttack].canMove)
        {
            playerController.MovementMode_Strafing();
        }
        else
        {
            // Steps that cannot move stop the player on every call.
            playerController.StopMovement();
        }

        switch (attackState)
        {
            case AttackState.WINDUP:
                // For example, duration 0.5 with wind-up 0.2 opens the hurt box once the timer
                // passes 0.1 s.
                if (attacks[currentAttack].timer > attacks[currentAttack].duration * attacks[currentAttack].windUpThreshold)
                {
                    SpawnHurtBox(attacks[currentAttack]);
                    playerController.StopMovement();
                    attackState = AttackState.ACTIVE;
                }
                break;
            case AttackState.ACTIVE:
                if (attacks[currentAttack].timer > attacks[currentAttack].duration * attacks[currentAttack].activeThreshold)
                {
                    Destroy(hurtBox);
                    attackState = AttackState.RECOVERY;
                }
                break;
            case AttackState.RECOVERY:
                if (attacks[currentAttack].timer > attacks[currentAttack].duration)
                {
                    // IncrementAttack clears the running flag and may start the next step.
                    // Resetting to WINDUP makes that step begin from its wind-up.
                    IncrementAttack();
                    attackState = AttackState.WINDUP;  
                }
                break;
        }
    }

    void SpawnCurrentEffect(){
        attackEffectGameobjectList = new List<VisualEffect>();
        foreach (AttackStruct attack in attacks)
        {
            GameObject GO;
            VisualEffect VFX;

            GO = Instantiate(attackEffect, transform.position, Quaternion.identity);
            // The effect is offset in the parent's axes, the same way as the hurt box.
            GO.transform.position += attack.attackEffectOffset.z * transform.parent.forward
                + attack.attackEffectOffset.x * transform.parent.right
                + attack.attackEffectOffset.y * transform.parent.up;
            GO.transform.parent = transform;
            GO.transform.rotation = transform.parent.rotation;
            // arcAngle tilts the effect around its forward (z) axis.
            GO.transform.rotation *= Quaternion.Euler(0, 0, attack.arcAngle);
            VFX = GO.GetComponentInChildren<VisualEffect>();
            VFX.SetFloat(ROTATIONSPEED, attack.rotationSpeed);
            // The effect lasts exactly the active window. For example, 1.0 × (0.6 − 0.3) = 0.3 s.
            VFX.SetFloat(LIFETIME, attack.duration * (attack.activeThreshold - attack.windUpThreshold));
            attackEffectGameobjectList.Add(VFX);
        }
    }
    void ResetCombo()
    {
        currentAttack = 0;
        attacking = false;
    }

    void IncrementAttack()
    {
        // The reset is scheduled after every step. A StartAttack before it fires cancels it, so
        // only an idle gap of comboResetTime returns to step 0.
        OnAttackEnd?.Invoke(this, EventArgs.Empty);
        attacking = false;
        //AlWAYS Reset Combo 
        Invoke("ResetCombo", comboResetTime);

        // The finished step's timer is zeroed so it starts clean when the combo comes back round
        // to it.
        attacks[currentAttack].timer = 0;
        currentAttack++;
        // Wraps around. With 3 steps, index 2 goes back to 0.
        currentAttack %= attacks.Length;
        //if Mouse is still down try another attack 
        if (input.mouseLeftButtonDown) StartAttack();
    }
}
