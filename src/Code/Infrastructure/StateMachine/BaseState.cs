/*
 * Base for the states of AbstractStateMachine. Each state receives the shared context, names its
 * own key through MyState, and supplies async enter and exit steps.
 */
using Cysharp.Threading.Tasks;

namespace Code.Infrastructure.StateMachine
{
    public abstract class BaseState<TState, TContext>
    {
        protected BaseState(TContext context)
        {
            Context = context;
        }

        protected TContext Context { get; }
        public abstract TState MyState { get; }

        public abstract UniTask EnterState();
        public abstract UniTask ExitState();
    }
}
