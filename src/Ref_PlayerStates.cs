/*
 * Builds one instance of each of the seven player states, all sharing the same context, and keys
 * them by PlayerStates so states switch by lookup. The same object is reused each time a state is
 * entered, so per-entry fields such as the dodge timer must be reset in EnterState, as Dodging
 * does. A repeated key would make Add throw.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ref_PlayerStates
{
    PlayerState_Context context;
    public Dictionary<PlayerStates, PlayerState> states;
    public Ref_PlayerStates(PlayerState_Context context)
    {
        this.context = context;

        states = new Dictionary<PlayerStates, PlayerState>();
        states.Add(PlayerStates.Jumping, new PlayerState_Jumping(context));
        states.Add(PlayerStates.Dodging, new PlayerState_Dodging(context));
        states.Add(PlayerStates.Walking, new PlayerState_Walking(context));
        states.Add(PlayerStates.Grounded, new PlayerState_Grounded(context));
        states.Add(PlayerStates.Sprinting, new PlayerState_Sprinting(context));
        states.Add(PlayerStates.SwordAttack, new PlayerState_SwordAttack(context));
        states.Add(PlayerStates.Falling, new PlayerState_Falling(context));
    }
}
