/*
 * App state that turns on the RhythmPlay input map and loads the RhythmPlay scene when entered,
 * and turns the map off again when left.
 */
using Code.Infrastructure.App;
using Code.Infrastructure.Generators;
using Code.Infrastructure.Input;
using Code.Infrastructure.SceneLoader;
using Code.Infrastructure.StateMachine;
using Cysharp.Threading.Tasks;

namespace Code.Game.Musician.GameStates
{
    [State(typeof(AppStates), typeof(AppStateMachineContext), false)]
    public class FirstEnemyState : BaseState<AppStates, AppStateMachineContext>
    {
        public FirstEnemyState(AppStateMachineContext context) : base(context)
        {
        }

        public override AppStates MyState => AppStates.FirstEnemyState;

        public override async UniTask EnterState()
        {
            Context.InputService.EnableMap(ActionMappings.RhythmPlay);
            // The builder callback is empty, so unlike TestingState this state adds no bindings to
            // the scene's container.
            await Context.SceneLoader.LoadSceneAsync(SceneId.RhythmPlay, _ => { });
        }

        public override async UniTask ExitState()
        {
            Context.InputService.DisableMap(ActionMappings.RhythmPlay);
        }
    }
}
