using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// What an enemy does while stunned, run by Master_Enemy_StateMachine.
/// </summary>
public interface IStun
{
    void StartStun(Transform transform, NavMeshAgent agent, Vector3 stunInputVector, Ground_Detection groundDetection);
    void EndStun();
    void Run();
}
