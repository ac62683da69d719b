/*
 * While this state is entered, its handler on the Player map's Look action adds up yaw and clamped
 * pitch. Each Tick places the camera above the player motor and applies that rotation. ExitState
 * must run to remove the handler, or Look input keeps changing the angles.
 */
using Code.Infrastructure.Input;
using Code.Infrastructure.StateMachine;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Code.Infrastructure.Camera
{
    // First person: at the player's eye, turned by the Look action.
    public class CleanerCameraState : BaseState<CameraMode, CameraStateMachineContext>
    {
        private const float MaxPitch = 89f;
        private const float EyeHeight = .9f;

        private float _yaw;
        private float _pitch;

        public CleanerCameraState(CameraStateMachineContext context) : base(context)
        {
        }

        public override CameraMode MyState => CameraMode.Cleaner;

        public override UniTask EnterState()
        {
            Context.InputService.GetAction(ActionMappings.Player, "Look").performed += Look;
            return UniTask.CompletedTask;
        }

        public override UniTask ExitState()
        {
            Context.InputService.GetAction(ActionMappings.Player, "Look").performed -= Look;
            return UniTask.CompletedTask;
        }

        private void Look(InputAction.CallbackContext context)
        {
            var delta = context.ReadValue<Vector2>();
            _yaw += delta.x;
            // Pitch subtracts delta.y, so upward input tilts the view up, and it is clamped to ±89
            // degrees. A pitch of 80 with a delta.y of -15 would be 95 and is clamped to 89.
            _pitch = Mathf.Clamp(_pitch - delta.y, -MaxPitch, MaxPitch);
        }

        public void Tick()
        {
            // Unity's bool check skips the update while no motor is set or after it has been
            // destroyed.
            if (!Context.player)
                return;

            var cameraTransform = Context.cameraLoadedData.Camera.transform;
            // EyeHeight is a fraction of the capsule height: a 2-unit capsule puts the camera 1.8
            // above the motor position, and a 1-unit crouched capsule puts it 0.9 above.
            cameraTransform.position = Context.player.TransientPosition + Vector3.up * (Context.player.CapsuleHeight * EyeHeight);
            cameraTransform.rotation = Quaternion.Euler(_pitch, _yaw, 0f);
        }
    }
}
