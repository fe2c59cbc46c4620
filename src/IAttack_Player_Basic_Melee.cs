/*
 * A single-hit melee attack started by left clicks, but only while the player controller is in the
 * configured state and in either of two movement modes. Starting it raises OnAttackStart, spawns a
 * short-lived effect in front of the body, and schedules a forward raycast and the end of the
 * attack. If the left button is still held when the attack ends, another attack starts at once.
 * Attack only picks strafing or forward-backward movement for the controller.
 */
using System;
using UnityEngine;
using UnityEngine.VFX;

public class IAttack_Player_Basic_Melee : MonoBehaviour, IAttack
{
    /// <summary>
    /// The fraction of duration before the hit check. For example, duration 0.8 and 0.5 give a
    /// check after 0.4 s.
    /// </summary>
    [Range(0, 1)][SerializeField] private float damageHitPercent = 0.5f;
    private Player_Input input;
    private Player_Controller playerController;
    private Smart_Locations locations;

    [SerializeField] private Player_Controller.State state;
    [SerializeField] private Player_Controller.MovementMode movementMode1;
    [SerializeField] private Player_Controller.MovementMode movementMode2;
    [SerializeField] private LayerMask attackMask;
    [SerializeField] private float range;
    [SerializeField] private float duration;
    [SerializeField] private GameObject attackEffect;
    private float timer;
    private bool attacking;
    public event EventHandler OnAttackStart;
    public event EventHandler OnAttackEnd;

    public void Init(GameObject FirePoint)
    {
    }

    public float GetDuration()
    {
        return duration;
    }

    public float GetPercentTimeTillDamage()
    {
        return timer / duration;
    }
    public int GetComboNumber()
    {
        return 0;
    }
    void Start()
    {
        input = GetComponent<Player_Input>();
        playerController = GetComponent<Player_Controller>();
        locations = GetComponent<Smart_Locations>();
        input.OnLeftClickDown += new EventHandler(OnLeftMouseDown);
    }

    void OnLeftMouseDown(object sender, EventArgs e)
    {
        TryStartAttack();
    }

    private void TryStartAttack()
    {
        // Attacks do not overlap: further clicks are ignored until EndAttack clears the flag.
        if (attacking) return;
        if (playerController.state != state) return;
        // Passes only if the current mode equals one of the two allowed modes.
        if (playerController.movementMode != movementMode1 && playerController.movementMode != movementMode2) return;
        StartAttack();
    }

    public void StartAttack()
    {
        timer = 0;
        attacking = true;
        OnAttackStart?.Invoke(this, EventArgs.Empty);
        // Both calls are scheduled by method name with the same delay, so the hit check and the
        // end of the attack fire together. For example, both fire at 0.4 s for duration 0.8.
        Invoke("FindTargetAndApplyDamage", duration * damageHitPercent);
        Invoke("EndAttack", duration * damageHitPercent);

        //Spawn Effect
        Transform InFrontBody = locations.bodyLocations[Smart_Locations.BodyLocations.InFront];
        // The effect is parented to the in-front location so it moves with the player, and it is
        // removed after the full duration.
        GameObject GO = Instantiate(attackEffect, InFrontBody.position, gameObject.transform.rotation);
        GO.transform.parent = InFrontBody.transform;
        Destroy(GO, duration);
    }
    void FindTargetAndApplyDamage()
    {
        // A hit within range on the attackMask layers is logged by name.
        if (Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, range, attackMask))
        {
            Debug.Log("Attack Hit " + hit.transform.name);
        }
    }
    void EndAttack()
    {
        attacking = false;
        OnAttackEnd?.Invoke(this, EventArgs.Empty);
        //if Mouse is still down try another attack 
        if (input.mouseLeftButtonDown) TryStartAttack();
    }

    public void Attack()
    {
        if(playerController.strafing) playerController.MovementMode_Strafing();
        else playerController.MovementMode_ForwardBackward();
    }
}
