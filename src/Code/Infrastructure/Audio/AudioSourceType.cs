/*
 * Categories of audio source: music or sound effect.
 */
namespace Code.Infrastructure.Audio
{
    public enum AudioSourceType
    {
        Music,
        Effect
    }
}
