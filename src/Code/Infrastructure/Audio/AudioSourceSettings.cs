/*
 * Per-type audio source settings that AudioSourcePool loads by label; each sourceType may appear
 * in only one asset.
 */
using Code.Infrastructure.Generators;
using UnityEngine;

namespace Code.Infrastructure.Audio
{
    [CreateAssetMenu(fileName = "AudioSourceSettings", menuName = "Configs/Audio/AudioSourceSettings")]
    [Config("Configs/Audio/AudioSourceSettings", true, false)]
    public class AudioSourceSettings : ScriptableObject
    {
        public float spatialBlend;
        public AudioSourceType sourceType;
    }
}
