/*
 * Moves an enemy by hand through a knockback stun. StartStun stores the agent's destination,
 * disables the agent and takes the launch vector as velocity. Run, called each frame, adds gravity
 * in the air or friction on the ground and then moves the transform. EndStun re-enables the agent
 * and restores the stored destination. StartStun must run first, because Run and EndStun use the
 * transform, agent and ground detection it stores.
 */
using UnityEngine;
using UnityEngine.AI;
using System;

public class IStun_Launch : IStun
{
    Transform transform;
    NavMeshAgent agent;
    Ground_Detection groundDetection;

    Vector3 destination;
    const float GRAVITY = 9.8f;
    Vector3 velocity;
    public void StartStun(Transform transform, NavMeshAgent agent, Vector3 stunInputVector, Ground_Detection groundDetection)
    {
        Debug.Log(transform.name + ": Stun Has Started");
        this.transform = transform;
        this.agent = agent;
        this.groundDetection = groundDetection;
        // This subscription is added on every stun and removed when the stun ends.
        groundDetection.OnGroundedChangedToTrue += landed;

        destination = agent.destination;
        // The agent is disabled so it does not move the transform while Run positions it.
        agent.enabled = false;
        velocity = stunInputVector;
    }

    public void EndStun()
    {
        groundDetection.OnGroundedChangedToTrue -= landed;
        agent.enabled = true;
        agent.SetDestination(destination);


    }
    public void Run()
    {
        if (!groundDetection.grounded)
        {
            ApplyGravity();
        }
        else
        {
            ApplyFriction();
        }
        ApplyVelocity();
    }

    private void ApplyVelocity()
    {
        Vector3 velotiyWallCheck = velocity;
        velotiyWallCheck.y = 0;
        // A ray 1 unit along the horizontal velocity that hits something stops horizontal motion,
        // while falling continues.
        if (Physics.Raycast(transform.position, velotiyWallCheck, 1f))
        {
            velocity.z = 0;
            velocity.x = 0;
        }

        transform.position += velocity * Time.deltaTime;


    }

    private void ApplyGravity()
    {
        velocity += Vector3.down * GRAVITY * Time.deltaTime;
    }
    private void landed(object sender, EventArgs e)
    {
        // Landing clears vertical speed so the fall speed built up in the air does not carry into
        // ground movement.
        velocity.y = 0;
    }
    /// <summary>
    /// Slows the velocity by 3 units/s each second, on every axis including y, down to rest.
    /// </summary>
    private void ApplyFriction()
    {
        float friction = 3f;
        velocity = velocity.magnitude > Time.deltaTime * friction ? velocity - velocity.normalized * Time.deltaTime * friction : Vector3.zero;
    }

}
