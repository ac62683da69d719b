/*
 * Lists the camera modes: none, or the cleaner mode.
 */
namespace Code.Infrastructure.Camera
{
    public enum CameraMode
    {
        None,
        Cleaner
    }
}
