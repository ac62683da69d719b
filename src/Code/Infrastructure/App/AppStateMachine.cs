/*
 * Application-level state machine that builds its two states from the shared context.
 */
using Code.Game.Musician.GameStates;
using Code.Game.TestingLevel;
using Code.Infrastructure.Generators;
using Code.Infrastructure.StateMachine;

namespace Code.Infrastructure.App
{
    [StateMachine(typeof(AppStateMachineContext), typeof(AppStates))]
    public class AppStateMachine : AbstractStateMachine<AppStates, AppStateMachineContext>
    {
        public AppStateMachine(AppStateMachineContext context) : base(context)
        {
            var testingState = new TestingState(StateMachineContext);
            // Each state is added under the key it reports as MyState, so that key must differ
            // between states.
            States.Add(testingState.MyState, testingState);
            
            var firstEnemyState = new FirstEnemyState(StateMachineContext);
            States.Add(firstEnemyState.MyState, firstEnemyState);
        }
    }
}
