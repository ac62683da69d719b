/*
 * Finds a config type's addressable location from its Config attribute. Single configs become an
 * AssetReference to the path, and many-asset configs return the path string itself as the key.
 */
using System.Reflection;
using Code.Infrastructure.Generators;
using UnityEngine.AddressableAssets;

namespace Code.Infrastructure.Configs
{
    public interface IConfigLocator
    {
        AssetReference TryGetConfigAssetReference<T>();
        string TryGetManyConfigAssetReferences<T>();
    }

    public class ConfigLocator : IConfigLocator
    {
        public AssetReference TryGetConfigAssetReference<T>()
        {
            var config = typeof(T).GetCustomAttribute<ConfigAttribute>();
            // Null when the type has no Config attribute or is marked many. CleanToolConfig, for
            // example, gives null here but its path from the method below.
            return config is { Many: false } ? new AssetReference(config.Path) : null;
        }

        public string TryGetManyConfigAssetReferences<T>()
        {
            var config = typeof(T).GetCustomAttribute<ConfigAttribute>();
            return config is { Many: true } ? config.Path : null;
        }
    }
}
