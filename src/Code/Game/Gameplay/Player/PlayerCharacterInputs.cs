/*
 * Bundles character input values: two movement axes, a camera rotation, and jump, crouch and walk
 * flags.
 */
using UnityEngine;

namespace Code.Game.Gameplay.Player
{
    public struct PlayerCharacterInputs
    {
        public float MoveAxisForward;
        public float MoveAxisRight;
        public Quaternion CameraRotation;
        public bool JumpDown;
        public bool CrouchDown;
        public bool CrouchUp;
        public bool WalkOn;
    }
}
