/*
 * Base for hierarchical player states. Each state holds the shared context and an optional
 * sub-state and super-state. UpdateStates runs the state's own Update and then recurses into its
 * sub-state, so a chain updates from the root down. SwitchState exits the current state and enters
 * the new one. The new state then takes the old one's place, either as the context's current state
 * when root or in the super-state's sub-state slot.
 */
using UnityEngine;



    public abstract class PlayerState {
        protected bool isRoot;
        protected PlayerState_Context context;
        protected PlayerState currentSubState;
        protected PlayerState currentSuperState;
        public string name;

        public PlayerState(PlayerState_Context context) {
            this.context = context;
        }
        public void UpdateStates() {
            Update();
            if (currentSubState != null) {
                currentSubState.UpdateStates();
            }
        }

        protected void SwitchState(PlayerState newState) {
            ExitState();
            newState.EnterState();
            if (isRoot) {
                // A root state replaces itself as the context's top-level state.
                context.currentState = newState;
            } else {
                if(currentSuperState != null){
                    currentSuperState.SetSubstate(newState);
                }
            }
        }
        protected void SetSuperState(PlayerState newSuperState) {
            currentSuperState = newSuperState;
        }

        protected void SetSubstate(PlayerState newSubState) {
            currentSubState = newSubState;
            // The link is set in both directions so the new sub-state can later swap itself out
            // through its super-state.
            newSubState.SetSuperState(this);
        }

        public abstract void EnterState();

        public abstract void Update();

        public abstract void ExitState();

        public abstract void CheckSwitchState();

        public abstract void InitializeSubState();

    }
