/*
 * A volume factory that so far only loads its settings. LoadConfigs, reached through the
 * initializer interface, hands the work to a SingleConfig of VolumeFactorySettings.
 */
using Code.Infrastructure.Generators;
using Code.Infrastructure.Utils;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Code.Infrastructure.Volume
{
    public interface IVolumeFactory
    {
    }

    public interface IVolumeFactoryInitializer
    {
        UniTask LoadConfigs();
    }

    /// <summary>
    /// A settings asset with no fields yet. Its Config attribute marks it as a single config at its
    /// own path.
    /// </summary>
    [CreateAssetMenu(fileName = "VolumeFactorySettings", menuName = "Configs/VolumeFactorySettings")]
    [Config("Configs/VolumeFactorySettings", false, false)]
    public class VolumeFactorySettings : ScriptableObject
    {
    }

    public class VolumeFactory : IVolumeFactory, IVolumeFactoryInitializer
    {
        private readonly SingleConfig<VolumeFactorySettings> _settings = new();

        public UniTask LoadConfigs() => _settings.LoadConfig();
    }
}
