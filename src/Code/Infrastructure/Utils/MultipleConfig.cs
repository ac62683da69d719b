/*
 * Loads every asset of type T at the path given by T's many-config attribute and keeps them in
 * Configs, which stays null until LoadConfigs finishes.
 */
using System.Collections.Generic;
using Code.Infrastructure.Configs;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Code.Infrastructure.Utils
{
    public class MultipleConfig<T> where T : ScriptableObject
    {
        public IList<T> Configs { get; private set; }

        public async UniTask LoadConfigs()
        {
            Configs = await Addressables.LoadAssetsAsync<T>(new ConfigLocator().TryGetManyConfigAssetReferences<T>(), null).ToUniTask();
        }
    }
}
