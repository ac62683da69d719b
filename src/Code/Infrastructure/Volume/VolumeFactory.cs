using Code.Infrastructure.Configs;
using Code.Infrastructure.Generators;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Code.Infrastructure.Volume
{
    public interface IVolumeFactory
    {
    }

    public interface IVolumeFactoryInitializer
    {
        UniTask LoadConfigs();
    }

    [CreateAssetMenu(fileName = "VolumeFactorySettings", menuName = "Configs/VolumeFactorySettings")]
    [Config("Configs/VolumeFactorySettings", false, false)]
    public class VolumeFactorySettings : ScriptableObject
    {
    }

    public class VolumeFactory : IVolumeFactory, IVolumeFactoryInitializer
    {
        private readonly IConfigLocator _configLocator;
        private VolumeFactorySettings _settings;

        public VolumeFactory(IConfigLocator configLocator)
        {
            _configLocator = configLocator;
        }

        public async UniTask LoadConfigs()
        {
            _settings = await Addressables.LoadAssetAsync<VolumeFactorySettings>(_configLocator.TryGetConfigAssetReference<VolumeFactorySettings>()).ToUniTask();
        }
    }
}
