/*
 * A generic state machine whose states are keyed by a TState value and share one context.
 * SwitchState awaits the current state's exit and then enters the new one; with no current state,
 * it only enters.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;

namespace Code.Infrastructure.StateMachine
{
    public abstract class AbstractStateMachine<TState, TContext>
    {
        protected AbstractStateMachine(TContext context)
        {
            StateMachineContext = context;
        }

        public TContext StateMachineContext { get; }
        public BaseState<TState, TContext> CurrentState { get; private set; }
        protected Dictionary<TState, BaseState<TState, TContext>> States { get; } = new();

        public async UniTask SwitchState(TState state)
        {
            if (CurrentState != null)
                await CurrentState.ExitState();

            // A state that was never added throws KeyNotFoundException here, after the old state
            // has already exited. Switching to the current state exits it and enters it again.
            CurrentState = States[state];
            await CurrentState.EnterState();
        }
    }
}
