/*
 * ScriptableObject config holding an Addressables reference to an audio source prefab.
 */
using Code.Infrastructure.Generators;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Code.Infrastructure.Audio
{
    [CreateAssetMenu(fileName = "AudioSourcePrefab", menuName = "Configs/Audio/AudioSourcePrefab")]
    [Config("Configs/Audio/AudioSourcePrefab", false, false)]
    public class AudioSourcePrefab : ScriptableObject
    {
        public AssetReference sourcePrefab;
    }
}
