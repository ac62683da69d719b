/*
 * Carries the Camera component that CameraFactory creates into the camera state machine's context.
 */
namespace Code.Infrastructure.Camera
{
    public class CameraLoadedData
    {
        public UnityEngine.Camera Camera;
    }
}
