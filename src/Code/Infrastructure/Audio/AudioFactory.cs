/*
 * An audio factory that so far only loads its settings. LoadConfigs, exposed through the
 * initializer interface, hands the work to a SingleConfig of AudioFactorySettings.
 */
using Code.Infrastructure.Generators;
using Code.Infrastructure.Utils;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Code.Infrastructure.Audio
{
    public interface IAudioFactory
    {
    }

    public interface IAudioFactoryInitializer
    {
        UniTask LoadConfigs();
    }

    [CreateAssetMenu(fileName = "AudioFactorySettings", menuName = "Configs/Audio/AudioFactorySettings")]
    [Config("Configs/Audio/AudioFactorySettings", false, false)]
    public class AudioFactorySettings : ScriptableObject
    {
    }

    public class AudioFactory : IAudioFactory, IAudioFactoryInitializer
    {
        private readonly SingleConfig<AudioFactorySettings> _settings = new();

        public UniTask LoadConfigs() => _settings.LoadConfig();
    }
}
