using Code.Infrastructure.Configs;
using Code.Infrastructure.Generators;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;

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
        private readonly IConfigLocator _configLocator;
        private AudioFactorySettings _settings;

        public AudioFactory(IConfigLocator configLocator)
        {
            _configLocator = configLocator;
        }

        public async UniTask LoadConfigs()
        {
            _settings = await Addressables.LoadAssetAsync<AudioFactorySettings>(_configLocator.TryGetConfigAssetReference<AudioFactorySettings>()).ToUniTask();
        }
    }
}
