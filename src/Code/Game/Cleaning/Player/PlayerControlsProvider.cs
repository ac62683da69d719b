/*
 * Gathers player input from the input service's Player actions through event callbacks into cached
 * fields. Each frame it packs those fields and the camera rotation into a PlayerCharacterInputs
 * struct and hands it to the movement controller. Injection through Construct must run first,
 * since it supplies both the input service and the camera. OnDestroy detaches the same handlers
 * that Construct attached.
 */
using Code.Game.Gameplay.Player;
using Code.Infrastructure.Camera;
using Code.Infrastructure.Input;
using R3;
using Reflex.Attributes;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Code.Game.Cleaning.Player
{
    public class PlayerControlsProvider : MonoBehaviour
    {
        /// <summary>
        /// Receives the assembled inputs every frame and is assigned in the inspector.
        /// </summary>
        [SerializeField] private PlayerMovementController playerMovementController;
        
        
        private IInputService _inputService;

        /// <summary>
        /// Keeps the last Move value until the action is canceled, which resets it to zero so the
        /// player stops.
        /// </summary>
        private Vector2 _movementInput;
        private bool _jumpDown;
        private bool _crouchDown;
        private bool _walkOn;

        private Transform _cameraTransform;

        [Inject]
        private void Construct(IInputService inputService, CameraStateMachine cameraStateMachine)
        {
            _cameraTransform = cameraStateMachine.Camera.transform;
            // This must be set before the subscriptions below, because PlayerAction reads
            // _inputService.
            _inputService = inputService;

            PlayerAction("Move").performed += MovementPerformed;
            PlayerAction("Move").canceled += MovementCancelled;
            PlayerAction("Jump").performed += JumpPerformed;
            PlayerAction("Jump").canceled += JumpCancelled;
            PlayerAction("Crouch").performed += CrouchPerformed;
            PlayerAction("Crouch").canceled += CrouchCancelled;
            PlayerAction("Walk").performed += WalkPerformed;
        }

        /// <summary>
        /// Looks up actions by name in the Player mapping, so subscribing and unsubscribing must
        /// use the same names.
        /// </summary>
        private InputAction PlayerAction(string actionName) => _inputService.GetAction(ActionMappings.Player, actionName);

        private void CrouchPerformed(InputAction.CallbackContext obj)
        {
            _crouchDown = true;
        }

        private void CrouchCancelled(InputAction.CallbackContext obj)
        {
            _crouchDown = false;
        }

        private void WalkPerformed(InputAction.CallbackContext obj)
        {
            // Each press flips the walk mode, and with no canceled handler, releasing the key
            // keeps the current mode until the next press.
            _walkOn = !_walkOn;
        }

        private void JumpCancelled(InputAction.CallbackContext obj)
        {
            _jumpDown = false;
        }

        private void JumpPerformed(InputAction.CallbackContext obj)
        {
            _jumpDown = true;
        }

        private void MovementCancelled(InputAction.CallbackContext obj)
        {
            _movementInput = Vector2.zero;
        }

        private void MovementPerformed(InputAction.CallbackContext obj)
        {
            _movementInput = obj.ReadValue<Vector2>();
        }

        private void Update()
        {
            // Until injection supplies the camera, frames are skipped, so the controller gets no
            // inputs before Construct has run.
            if (!_cameraTransform)
                return;

            // A Move value of (0.5, 1) gives MoveAxisRight 0.5 and MoveAxisForward 1, and CrouchUp
            // is always the inverse of CrouchDown.
            PlayerCharacterInputs characterInputs = new PlayerCharacterInputs
            {
                MoveAxisForward = _movementInput.y,
                MoveAxisRight = _movementInput.x,
                CameraRotation = _cameraTransform.rotation,
                JumpDown = _jumpDown,
                CrouchDown = _crouchDown,
                CrouchUp = !_crouchDown,
                WalkOn = _walkOn,
            };

            playerMovementController.SetInputs(ref characterInputs);
        }

        private void OnDestroy()
        {
            // Detaches the handlers from Construct so the input actions stop calling into a
            // destroyed component.
            PlayerAction("Move").performed -= MovementPerformed;
            PlayerAction("Move").canceled -= MovementCancelled;
            PlayerAction("Jump").performed -= JumpPerformed;
            PlayerAction("Jump").canceled -= JumpCancelled;
            PlayerAction("Crouch").performed -= CrouchPerformed;
            PlayerAction("Crouch").canceled -= CrouchCancelled;
            PlayerAction("Walk").performed -= WalkPerformed;
        }
    }
}
