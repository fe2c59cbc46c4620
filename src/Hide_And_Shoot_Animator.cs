/*
 * Drives a burrowing enemy's Animator. Each frame it feeds the agent's speed ratio, and on dig,
 * dig-out, attack and death events from sibling components it sets the matching triggers. In Start
 * it scales the attack, dig and dig-out clips so each lasts as long as its gameplay action.
 */
using UnityEngine;
using UnityEngine.AI;

public class Hide_And_Shoot_Animator : MonoBehaviour
{
    //hide_and_shoot_animations
    NavMeshAgent agent;
    Animator anim;
    IAttack attack;
    float speedPercent;

    const string TRIGGER_ATTACK = "Attack Trigger";
    const string TRIGGER_DEATH = "Death Trigger";
    const string SPEED_PERCENT = "Speed Percent";
    const string TRIGGER_DIG = "Dig Trigger";
    const string TRIGGER_DIG_OUT = "Dig Out Trigger";

    const string MULTIPLIER_DIG = "Dig Multiplier";
    const string MULTIPLIER_DIG_OUT = "Dig Out Multiplier";
    const string MULTIPLIER_ATTACK = "Attack Multiplier";



    void Start()
    {
        attack = GetComponent<IAttack>();
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponentInChildren<Animator>();

        GetComponent<ICombat_Hide_And_Shoot>().OnStartDig += OnStartDig;
        GetComponent<ICombat_Hide_And_Shoot>().OnDigOut += OnDigOut;
        attack.OnAttackStart += OnAttackStart;
        attack.OnAttackEnd += OnAttackEnd;
        GetComponentInChildren<ColliderHealth>().OnEnemyDeath += OnDeathStart;
        SetUpAnimationSpeeds();
    }
    private void SetUpAnimationSpeeds()
    {
        float duration = attack.GetDuration();
        // The attack clip is 15 frames at 60 fps; its multiplier stretches the clip to the
        // attack's duration.
        SetAnimationSpeed(MULTIPLIER_ATTACK,duration,15);

        float burrowSpeed = GetComponent<ICombat_Hide_And_Shoot>().burrowSpeed;
        float hidingDepth = GetComponent<ICombat_Hide_And_Shoot>().hidingDepth;
        // Burrow time is depth divided by speed. For example, depth 2 at 4 units/s gives 0.5 s, so
        // the 25-frame clip (about 0.417 s) plays at about 0.83x.
        duration = hidingDepth / burrowSpeed;
        SetAnimationSpeed(MULTIPLIER_DIG, duration, 25);
        float unburrowSpeed = GetComponent<ICombat_Hide_And_Shoot>().unBurrowSpeed;
        duration = hidingDepth / unburrowSpeed;
        SetAnimationSpeed(MULTIPLIER_DIG_OUT, duration, 20);
    }
    private void SetAnimationSpeed(string multuplier, float duration, int numberOfFrames)
    {
        // The multiplier is the clip length divided by the wanted length, so a longer action plays
        // the clip more slowly.
        float animationDuration = numberOfFrames / 60f;
        anim.SetFloat(multuplier, animationDuration / duration);
    }
    void Update()
    {
        // This is 0 when stopped and 1 at the agent's full speed.
        speedPercent = agent.velocity.magnitude / agent.speed;
        anim.SetFloat(SPEED_PERCENT, speedPercent);
    }
    void OnStartDig(object sender, System.EventArgs e)
    {
        // The opposite trigger is cleared so a stale dig-out cannot fire after the dig.
        anim.ResetTrigger(TRIGGER_DIG_OUT);
        anim.SetTrigger(TRIGGER_DIG);
    }
    void OnDigOut(object sender, System.EventArgs e)
    {
        anim.ResetTrigger(TRIGGER_DIG);
        anim.SetTrigger(TRIGGER_DIG_OUT);
    }
    void OnAttackStart(object sender, System.EventArgs e)
    {
        // Both dig triggers are cleared so a pending burrow move cannot play after the attack
        // starts.
        anim.ResetTrigger(TRIGGER_DIG);
        anim.ResetTrigger(TRIGGER_DIG_OUT);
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
