/*
 * A particle loader that so far only loads its settings. LoadConfigs, reached through the
 * initializer interface, hands the work to a SingleConfig of ParticleLoaderSettings.
 */
using Code.Infrastructure.Generators;
using Code.Infrastructure.Utils;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Code.Infrastructure.Particles
{
    public interface IParticleLoader
    {
    }

    public interface IParticleLoaderInitializer
    {
        UniTask LoadConfigs();
    }

    /// <summary>
    /// A settings asset with no fields yet. Its Config attribute marks it as a single config at its
    /// own path.
    /// </summary>
    [CreateAssetMenu(fileName = "ParticleLoaderSettings", menuName = "Configs/ParticleLoaderSettings")]
    [Config("Configs/ParticleLoaderSettings", false, false)]
    public class ParticleLoaderSettings : ScriptableObject
    {
    }

    public class ParticleLoader : IParticleLoader, IParticleLoaderInitializer
    {
        private readonly SingleConfig<ParticleLoaderSettings> _settings = new();

        public UniTask LoadConfigs() => _settings.LoadConfig();
    }
}
