/*
 * Drives an enemy's Animator. Each frame it feeds the agent's speed ratio, it sets the attack and
 * death triggers from its attack and health components, and in Start it scales the attack clip to
 * the attack's duration.
 */
using UnityEngine;
using UnityEngine.AI;

public class SkeletalMageAnimationController : MonoBehaviour
{
    NavMeshAgent agent;
    Animator anim;
    IAttack attack;
    float speedPercent;

    const string TRIGGER_ATTACK = "Attack Trigger";
    const string TRIGGER_DEATH = "Death Trigger";
    const string SPEED_PERCENT = "Speed Percent";
    const string MULTIPLIER_ATTACK = "Attack Multiplier";
    void Start()
    {
        attack = GetComponent<IAttack>();
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        attack.OnAttackStart += OnAttackStart;
        attack.OnAttackEnd += OnAttackEnd;
        GetComponentInChildren<ColliderHealth>().OnEnemyDeath += OnDeathStart;
        SetUpAnimationSpeeds();
    }
    private void SetUpAnimationSpeeds()
    {
        float duration = attack.GetDuration();
        // 508 frames at 60 fps is about 8.47 s, so with a 2 s attack the multiplier is about 4.23.
        SetAnimationSpeed(MULTIPLIER_ATTACK, duration, 508);
    }
    private void SetAnimationSpeed(string multuplier, float duration, int numberOfFrames)
    {
        float animationDuration = numberOfFrames / 60f;
        anim.SetFloat(multuplier, animationDuration / duration);
    }
    void Update()
    {
        // This is 0 when stopped and 1 at the agent's full speed.
        speedPercent = agent.velocity.magnitude / agent.speed;
        anim.SetFloat(SPEED_PERCENT, speedPercent);
    }


    void OnAttackStart(object sender, System.EventArgs e)
    {
        anim.SetTrigger(TRIGGER_ATTACK);
    }
    void OnAttackEnd(object sender, System.EventArgs e)
    {
    }
    void OnDeathStart(object sender, System.EventArgs e)
    {
        anim.SetTrigger(TRIGGER_DEATH);
    }
}
