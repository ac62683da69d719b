/*
 * State shared by all camera states: the injected input service, the loaded camera and the player
 * motor that the camera follows.
 */
using Code.Infrastructure.Input;
using KinematicCharacterController;
using Reflex.Attributes;

namespace Code.Infrastructure.Camera
{
    public class CameraStateMachineContext
    {
        [Inject] public IInputService InputService { get; set; }

        public CameraLoadedData cameraLoadedData;
        public KinematicCharacterMotor player;
    }
}
