/*
 * A camera state machine holding a None state and a Cleaner state, keyed by their MyState. Camera
 * is read from the shared context, and Tick passes frame updates on only while the Cleaner state
 * is current.
 */
using Code.Infrastructure.StateMachine;

namespace Code.Infrastructure.Camera
{
    public class CameraStateMachine : AbstractStateMachine<CameraMode, CameraStateMachineContext>
    {
        public CameraStateMachine(CameraStateMachineContext context) : base(context)
        {
            var noneState = new NoneCameraState(StateMachineContext);
            States.Add(noneState.MyState, noneState);

            var cleanerState = new CleanerCameraState(StateMachineContext);
            States.Add(cleanerState.MyState, cleanerState);
        }

        public UnityEngine.Camera Camera => StateMachineContext.cameraLoadedData.Camera;

        public void Tick() => (CurrentState as CleanerCameraState)?.Tick();
    }
}
