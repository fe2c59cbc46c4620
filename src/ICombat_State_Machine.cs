using UnityEngine;

/// <summary>
/// An enemy's fight behaviour, run by Master_Enemy_StateMachine while it fights.
/// </summary>
public interface ICombat_State_Machine
{
    void SetPlayer(Transform player);
    void Run();
}
