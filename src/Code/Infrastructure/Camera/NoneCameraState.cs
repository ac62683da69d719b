/*
 * A camera state with no behaviour. Entering and exiting complete at once, and
 * CameraStateMachine.Tick does nothing while this state is current.
 */
using Code.Infrastructure.StateMachine;
using Cysharp.Threading.Tasks;

namespace Code.Infrastructure.Camera
{
    // The camera stays where it is.
    public class NoneCameraState : BaseState<CameraMode, CameraStateMachineContext>
    {
        public NoneCameraState(CameraStateMachineContext context) : base(context)
        {
        }

        public override CameraMode MyState => CameraMode.None;

        public override UniTask EnterState() => UniTask.CompletedTask;

        public override UniTask ExitState() => UniTask.CompletedTask;
    }
}
