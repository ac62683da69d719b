// Plain stand-in for the KinematicCharacterController asset's motor: moves the character's transform, with the
// ground as the plane y = 0 in place of its physics.
using UnityEngine;

namespace KinematicCharacterController;

public struct CharacterGroundingReport
{
    public bool IsStableOnGround;
}

public class KinematicCharacterMotor : MonoBehaviour
{
    public float CapsuleRadius = 0.5f;
    public float CapsuleHeight = 2f;
    public float CapsuleYOffset = 1f;

    public Vector3 TransientPosition => transform.position;
    public CharacterGroundingReport GroundingStatus => new() { IsStableOnGround = transform.position.y <= 0f };

    public void MoveCharacter(Vector3 toPosition)
        => transform.position = new Vector3(toPosition.x, Mathf.Max(toPosition.y, 0f), toPosition.z);

    public void SetCapsuleDimensions(float radius, float height, float yOffset)
    {
        CapsuleRadius = radius;
        CapsuleHeight = height;
        CapsuleYOffset = yOffset;
    }
}
