using Code.Infrastructure.StateMachine;

namespace Code.Infrastructure.Camera
{
    public abstract class CameraState : BaseState<CameraMode, CameraStateMachineContext>
    {
        protected CameraState(CameraStateMachineContext context) : base(context)
        {
        }

        public abstract void Tick();
    }
}
