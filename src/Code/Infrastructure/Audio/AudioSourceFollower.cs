/*
 * Copies a target's position onto this object every frame, and does nothing while no target is
 * set.
 */
using UnityEngine;

namespace Code.Infrastructure.Audio
{
    public class AudioSourceFollower : MonoBehaviour
    {
        public Transform FollowTarget { get; set; }

        private void Update()
        {
            if (FollowTarget != null)
                transform.position = FollowTarget.position;
        }
    }
}
