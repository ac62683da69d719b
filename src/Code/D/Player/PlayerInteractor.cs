/*
 * Turns the player's Interact and Clean input actions into raycasts from the camera and routes
 * each hit to the object it struck. Construct hooks both actions, and OnDestroy unhooks them. A
 * Clean hit on a CleanableSurface passes the hit, the current tool's Use result and the camera to
 * the surface. A Clean hit on a CleanableAsset uses the tool and cleans the asset. An Interact hit
 * on the CleanToolInteractable layer hands the current tool to that interactable.
 */
using Code.D.Cleaning;
using Code.D.Cleaning.CleanTools;
using Code.Infrastructure.Camera;
using Code.Infrastructure.Input;
using Reflex.Attributes;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Code.D.Player
{
    /// <summary>
    /// Two values are equal whenever their ToolType matches, and GetHashCode uses the same field,
    /// so equal values hash alike.
    /// </summary>
    public struct ToolDirtyData : System.IEquatable<ToolDirtyData>
    {
        public CleanToolType ToolType;


        public bool Equals(ToolDirtyData other)
        {
            return ToolType == other.ToolType;
        }


        [Unity.Burst.BurstDiscard]
        public override bool Equals(object obj)
        {
            if (obj is ToolDirtyData other)
                return Equals(other);

            return false;
        }


        [Unity.Burst.BurstDiscard]
        public override int GetHashCode()
        {
            return ToolType.GetHashCode();
        }

        public static bool operator ==(ToolDirtyData left, ToolDirtyData right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(ToolDirtyData left, ToolDirtyData right)
        {
            return !left.Equals(right);
        }
    }


    public class PlayerInteractor : MonoBehaviour
    {
        [SerializeField] private PlayerEquipment playerEquipment;
        [SerializeField] private float interactionDistance = 5f;
        private IInputService _inputService;
        private LayerMask _cleanToolInteractableMask;
        private Transform _cameraTransform;
        private CleanToolInteractable _lastCleanToolInteractable;


        void Awake()
        {
            // This mask limits only TryInteract's raycast; TryClean casts against all layers.
            _cleanToolInteractableMask = LayerMask.GetMask("CleanToolInteractable");
        }


        [Inject]
        void Construct(IInputService inputService, CameraStateMachine cameraStateMachine)
        {
            _cameraTransform = cameraStateMachine.Camera.transform;
            _inputService = inputService;

            _inputService.GetAction(ActionMappings.Player, "Interact").performed += TryInteract;
            _inputService.GetAction(ActionMappings.Player, "Clean").performed += TryClean;
        }


        void OnDestroy()
        {
            // Removing the same method groups from the same actions detaches the handlers added in
            // Construct, so a destroyed interactor gets no more input callbacks.
            _inputService.GetAction(ActionMappings.Player, "Interact").performed -= TryInteract;
            _inputService.GetAction(ActionMappings.Player, "Clean").performed -= TryClean;
        }


        private void TryClean(InputAction.CallbackContext obj)
        {
            // Without a layer mask the nearest collider of any layer within interactionDistance
            // decides, so anything in front of a surface blocks the stroke.
            if (!Physics.Raycast(_cameraTransform.position, _cameraTransform.forward, out var hit, interactionDistance))
                return;

            // Use runs first as an argument, and the usage info it returns (radius, dirtiness,
            // brush texture) drives the paint stroke on the surface.
            if (hit.collider.TryGetComponent(out CleanableSurface cleanableSurface))
                cleanableSurface.Clean(hit, playerEquipment.CurrentTool.Use(), _cameraTransform);
            else if (hit.collider.TryGetComponent(out CleanableAsset cleanableAsset))
            {
                // Use is still called for assets, but its returned usage info is discarded.
                playerEquipment.CurrentTool.Use();
                cleanableAsset.Clean();
            }
        }


        private void TryInteract(InputAction.CallbackContext obj)
        {
            if (!Physics.Raycast(_cameraTransform.position,
                _cameraTransform.forward,
                out var hit,
                interactionDistance,
                _cleanToolInteractableMask))
            {
                return;
            }

            CleanToolInteractable interactable;
            // A hit whose collider id matches the cached interactable reuses the cache. Otherwise
            // GetComponent looks the interactable up, and the result replaces the cache.
            if (_lastCleanToolInteractable != null && hit.collider.GetEntityId() == _lastCleanToolInteractable.GetEntityId())
                interactable = _lastCleanToolInteractable;
            else
            {
                interactable = hit.collider.gameObject.GetComponent<CleanToolInteractable>();
                _lastCleanToolInteractable = interactable;
            }

            interactable.Use(playerEquipment.CurrentTool);
        }
    }
}
