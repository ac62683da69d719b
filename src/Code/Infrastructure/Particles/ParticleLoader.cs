using Code.Infrastructure.Configs;
using Code.Infrastructure.Generators;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Code.Infrastructure.Particles
{
    public interface IParticleLoader
    {
    }

    public interface IParticleLoaderInitializer
    {
        UniTask LoadConfigs();
    }

    [CreateAssetMenu(fileName = "ParticleLoaderSettings", menuName = "Configs/ParticleLoaderSettings")]
    [Config("Configs/ParticleLoaderSettings", false, false)]
    public class ParticleLoaderSettings : ScriptableObject
    {
    }

    public class ParticleLoader : IParticleLoader, IParticleLoaderInitializer
    {
        private readonly IConfigLocator _configLocator;
        private ParticleLoaderSettings _settings;

        public ParticleLoader(IConfigLocator configLocator)
        {
            _configLocator = configLocator;
        }

        public async UniTask LoadConfigs()
        {
            _settings = await Addressables.LoadAssetAsync<ParticleLoaderSettings>(_configLocator.TryGetConfigAssetReference<ParticleLoaderSettings>()).ToUniTask();
        }
    }
}
