/*
 * Drives the character's Animator and animation rig from a Player_Controller and an Attack_Loadout
 * on the same object. Awake subscribes to their dodge, jump and weapon-swap events, and Update
 * feeds scaled velocity into the blend parameters every frame. SetAnimatorLayers caches weights
 * for layers 1 to 4 in layerWeights. These layers are zeroed on the Animator during jumps and
 * dodges and restored from the cache when those end, while layer 0 is never touched.
 */
using System;
using UnityEngine;
using UnityEngine.Animations.Rigging;

public class Player_Animator : MonoBehaviour
{
    Animator anim;
    Player_Controller controller;
    RigBuilder rigBuilder;
    Rig rig;

    [Header("Rig Conststraints")]
    [SerializeField] MultiAimConstraint spineAim;
    [SerializeField] MultiAimConstraint rightHandAim;
    [SerializeField] TwoBoneIKConstraint rightArmAimConstraint;
    [SerializeField] TwoBoneIKConstraint leftArmAimConstraint;

    bool rigArms = true;

    const string VELOCITY_X = "Velocity X";
    const string VELOCITY_Z = "Velocity Z";
    const string TRIGGER_DODGE_ROLL = "Dodge Roll";
    const string TRIGGER_ATTACK = "Attack";
    const string COMBO_NUMBER = "Combo Number";
    const string TRIGGER_WEAPONSWAP = "Swap Weapon";
    const string JUMPING = "Jumping";

    const string MULTIPLIER_COMBO1 = "Combo 1 Multiplier";
    const string MULTIPLIER_COMBO2 = "Combo 2 Multiplier";
    const string MULTIPLIER_COMBO3 = "Combo 3 Multiplier";
    const int INDEPENDENT_LEGS = 1;
    const int DEPENDENT_LEGS = 2;
    const int MELEE_ARMS = 3;
    const int RIGGED_ARMS = 4;

    /// <summary>
    /// Indexed by the layer constants, so slot 0 is unused; every entry starts at 0, so restoring
    /// before SetAnimatorLayers has run turns layers 1 to 4 off.
    /// </summary>
    int[] layerWeights = new int[5];


    private void Awake()
    {
        // Player_Controller and Attack_Loadout must be on this object, since their events are
        // subscribed below without checks.
        anim = GetComponentInChildren<Animator>();
        controller = GetComponent<Player_Controller>();
        rigBuilder = GetComponentInChildren<RigBuilder>();
        rig = GetComponentInChildren<Rig>();

        //Subscribe to events

        controller.OnStartDodgeRoll += OnDodgeRollStart;
        controller.OnEndDodgeRoll += OnDodgeRollEnd;
        controller.OnJump += OnJumpStart;
        controller.OnJumpEnd += OnJumpEnd;
        GetComponent<Attack_Loadout>().OnWeaponSwap += OnWeaponSwap;
    }

    public void SetComboAnimationSpeeds(IAttack_Player_Melee_Combo.AttackStruct[] attacks)
    {
        string[] multipliers = { MULTIPLIER_COMBO1, MULTIPLIER_COMBO2, MULTIPLIER_COMBO3 };
        // Takes at most three attacks, one per multiplier name in order. Each speed is clip length
        // over the wanted duration: a 1.2 s clip over a 0.6 s attack plays at 2.0.
        for (int i = 0; i < attacks.Length; i++)
        {
            SetAnimationSpeed(multipliers[i], attacks[i].duration, attacks[i].animationClip.length);
        }
    }

    public void SetAnimatorLayers(AnimationArmLayer arms, AnimationLegLayer legs)
    {
        // Each switch makes its pair of layers exclusive, one at weight 1 and the other at 0, and
        // the cache is then pushed to the Animator.
        switch (arms)
        {
            case AnimationArmLayer.MELEE:
                layerWeights[MELEE_ARMS] = 1;
                layerWeights[RIGGED_ARMS] = 0;
                break;

            case AnimationArmLayer.RIGGED:
                layerWeights[MELEE_ARMS] = 0;
                layerWeights[RIGGED_ARMS] = 1;
                break;
        }

        switch (legs)
        {
            case AnimationLegLayer.INDEPENDENT:
                layerWeights[INDEPENDENT_LEGS] = 1;
                layerWeights[DEPENDENT_LEGS] = 0;
                break;

            case AnimationLegLayer.DEPENDENT:
                layerWeights[INDEPENDENT_LEGS] = 0;
                layerWeights[DEPENDENT_LEGS] = 1;
                break;
        }

        TurnOnLayerWeights();
    }

    void TurnOnLayerWeights()
    {
        // Starting at INDEPENDENT_LEGS leaves the base layer's weight as the Animator has it;
        // TurnOffLayers uses the same range.
        for (int i = INDEPENDENT_LEGS; i < layerWeights.Length; i++)
        {
            anim.SetLayerWeight(i, layerWeights[i]);
        }
    }

    void TurnOffLayers()
    {
        for (int i = INDEPENDENT_LEGS; i < layerWeights.Length; i++)
        {
            anim.SetLayerWeight(i, 0);
        }
    }

    void SetAnimationSpeed(string multuplier, float eventDuration, float animationTime)
    {
        anim.SetFloat(multuplier, animationTime / eventDuration);
    }

    public void SetAttackListeners() // just add listeners as there can be different loadouts
    {
        
        // Call RemoveAttackListeners while currentAttack still refers to the same attack;
        // otherwise these handlers stay attached to the old one.
        controller.currentAttack.OnAttackStart += OnAttackStart;
        controller.currentAttack.OnAttackEnd += OnAttackEnd;
    }

    public void RemoveAttackListeners()
    {
        controller.currentAttack.OnAttackStart -= OnAttackStart;
        controller.currentAttack.OnAttackEnd -= OnAttackEnd;
    }

    void OnAttackStart(object sender, EventArgs e)
    {

        // The combo number is set before the trigger so the transition it fires can read the new
        // value.
        anim.SetInteger(COMBO_NUMBER, controller.currentAttack.GetComboNumber());
        anim.SetTrigger(TRIGGER_ATTACK);
    }

    void OnAttackEnd(object sender, EventArgs e)
    {
    }

    void OnWeaponSwap(object sender, EventArgs e)
    {
        // Swaps during a dodge are ignored, so the roll's zeroed layers and disabled rig stay as
        // they are.
        if (controller.movementMode == Player_Controller.MovementMode.DODGING)
        {
            return;
        }
        SetRigArms(false); // restore regular melee arms
        anim.SetTrigger(TRIGGER_WEAPONSWAP);
    }

    void Update()
    {
        float velX = controller.GetLeftRightVelocityPercent();
        float velZ = controller.GetForwardBackwardPercent();
        // Doubling maps the percentages to the blend range: walking at 5 with sprint 10 gives 1,
        // and full sprint gives 2.
        anim.SetFloat(VELOCITY_X, 2 * velX);
        anim.SetFloat(VELOCITY_Z, 2 * velZ);
    }

    void OnJumpStart(object sender, EventArgs e)
    {
        TurnOffLayers();
        anim.SetBool(JUMPING, true);
    }

    void OnJumpEnd(object sender, EventArgs e)
    {

        TurnOnLayerWeights();
        anim.SetBool(JUMPING, false);
    }

    void OnDodgeRollStart(object sender, EventArgs e)
    {
        // The rig is switched off for the roll along with every layer above the base, so the roll
        // plays without the arm and leg layers.
        rigBuilder.enabled = false;
        anim.SetTrigger(TRIGGER_DODGE_ROLL);
        TurnOffLayers();
    }

    void OnDodgeRollEnd(object sender, EventArgs e)
    {
        TurnOnLayerWeights();
        // The rig comes back only if arms were rigged, so it stays off when SetRigArms last chose
        // melee arms.
        if (rigArms)
        {
            rigBuilder.enabled = true;
        }
       
    }

    public void SetRigArms(bool newRigSetting)
    {
        rigArms = newRigSetting;
        // Legs are always set independent here; the arm layers and the rig follow the flag
        // together, and rigArms is kept for the end of a dodge.
        if (rigArms)
        {
            rigBuilder.enabled = true;
            Debug.Log("Settings arms to rigged");
            SetAnimatorLayers(AnimationArmLayer.RIGGED, AnimationLegLayer.INDEPENDENT);
        }
        else
        {
            rigBuilder.enabled = false;
            SetAnimatorLayers(AnimationArmLayer.MELEE, AnimationLegLayer.INDEPENDENT);
        }
    }

    public enum AnimationArmLayer { MELEE, RIGGED }
    public enum AnimationLegLayer { INDEPENDENT, DEPENDENT }

}
