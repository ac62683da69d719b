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
        [SerializeField] private PlayerMovementController playerMovementController;
        
        
        private IInputService _inputService;

        private Vector2 _movementInput;
        private bool _jumpDown;
        private bool _crouchDown;
        private bool _walkOn;

        private Transform _cameraTransform;

        [Inject]
        private void Construct(IInputService inputService, CameraStateMachine cameraStateMachine)
        {
            _cameraTransform = cameraStateMachine.Camera.transform;
            _inputService = inputService;

            _inputService.GetAction(ActionMappings.Player, "Move").performed += MovementPerformed;
            _inputService.GetAction(ActionMappings.Player, "Move").canceled += MovementCancelled;
            _inputService.GetAction(ActionMappings.Player, "Jump").performed += JumpPerformed;
            _inputService.GetAction(ActionMappings.Player, "Jump").canceled += JumpCancelled;
            _inputService.GetAction(ActionMappings.Player, "Crouch").performed += CrouchPerformed;
            _inputService.GetAction(ActionMappings.Player, "Crouch").canceled += CrouchCancelled;
            _inputService.GetAction(ActionMappings.Player, "Walk").performed += WalkPerformed;
        }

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
            if (!_cameraTransform)
                return;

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
            _inputService.GetAction(ActionMappings.Player, "Move").performed -= MovementPerformed;
            _inputService.GetAction(ActionMappings.Player, "Move").canceled -= MovementCancelled;
            _inputService.GetAction(ActionMappings.Player, "Jump").performed -= JumpPerformed;
            _inputService.GetAction(ActionMappings.Player, "Jump").canceled -= JumpCancelled;
            _inputService.GetAction(ActionMappings.Player, "Crouch").performed -= CrouchPerformed;
            _inputService.GetAction(ActionMappings.Player, "Crouch").canceled -= CrouchCancelled;
            _inputService.GetAction(ActionMappings.Player, "Walk").performed -= WalkPerformed;
        }
    }
}
