using UnityEngine;

/// <summary>
/// An attack driven by a player or an enemy combat machine.
/// </summary>
public interface IAttack
{
    void Init(GameObject firePoint);
    void StartAttack();
    void Attack();
    float GetDuration();
    int GetComboNumber();
    event System.EventHandler OnAttackStart;
    event System.EventHandler OnAttackEnd;
}
