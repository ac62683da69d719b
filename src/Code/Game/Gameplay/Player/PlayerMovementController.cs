/*
 * Moves a kinematic character from inputs. SetInputs turns axes relative to the camera's yaw into
 * a horizontal velocity, stores the jump request and resizes the capsule for crouching. Update
 * then combines that velocity with a vertical speed that gravity reduces, and hands the next
 * position to the motor. The capsule height read in Awake is the standing height that un-crouching
 * restores.
 */
using KinematicCharacterController;
using UnityEngine;

namespace Code.Game.Gameplay.Player
{
    public class PlayerMovementController : MonoBehaviour
    {
        [SerializeField] private KinematicCharacterMotor motor;
        [SerializeField] private float runSpeed = 5f;
        [SerializeField] private float walkSpeed = 2f;
        [SerializeField] private float jumpSpeed = 6f;
        [SerializeField] private float gravity = 20f;
        [SerializeField] private float crouchedHeight = 1f;

        private float _standingHeight;
        private Vector3 _moveVelocity;
        private float _verticalSpeed;
        private bool _jumpDown;

        void Awake()
        {
            _standingHeight = motor.CapsuleHeight;
        }

        // Movement relative to the camera's yaw on the ground plane
        public void SetInputs(ref PlayerCharacterInputs inputs)
        {
            var forward = Vector3.ProjectOnPlane(inputs.CameraRotation * Vector3.forward, Vector3.up).normalized;
            var right = Vector3.Cross(Vector3.up, forward);
            // ClampMagnitude stops diagonal input from moving faster. Forward 1 and right 1 give a
            // length of about 1.41, which is scaled down to 1.
            var direction = Vector3.ClampMagnitude(forward * inputs.MoveAxisForward + right * inputs.MoveAxisRight, 1f);

            _moveVelocity = direction * (inputs.WalkOn ? walkSpeed : runSpeed);
            _jumpDown = inputs.JumpDown;

            // Crouching and standing rebuild the capsule with its offset at half its height and
            // keep the radius unchanged.
            if (inputs.CrouchDown)
                motor.SetCapsuleDimensions(motor.CapsuleRadius, crouchedHeight, crouchedHeight * .5f);
            else if (inputs.CrouchUp)
                motor.SetCapsuleDimensions(motor.CapsuleRadius, _standingHeight, _standingHeight * .5f);
        }

        void Update()
        {
            // On stable ground, vertical speed is reset, or set to jumpSpeed while jump is held.
            // In the air, gravity reduces it each frame: 6 falls to 6 - 20 × 0.5 = -4 after half a
            // second.
            if (motor.GroundingStatus.IsStableOnGround)
                _verticalSpeed = _jumpDown ? jumpSpeed : 0f;
            else
                _verticalSpeed -= gravity * Time.deltaTime;

            motor.MoveCharacter(motor.TransientPosition + (_moveVelocity + Vector3.up * _verticalSpeed) * Time.deltaTime);
        }
    }
}
