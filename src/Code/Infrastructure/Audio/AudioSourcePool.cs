/*
 * Pools AudioSource instances built from an Addressables prefab and applies a per-type spatial
 * blend on each fetch. LoadConfigs must complete before GetSource or ReleaseSource is used, since
 * it loads the prefab and settings and creates the pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Code.Infrastructure.Configs;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Pool;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Code.Infrastructure.Audio
{
    public class AudioSourcePool : IAudioSourcePool, IAudioSourcePoolInitializer, IDisposable
    {
        private IObjectPool<AudioSource> _pool;
        private GameObject _sourcePrefab;
        private Dictionary<AudioSourceType, AudioSourceSettings> _settings;
        private string _configsLabel;
        private AsyncOperationHandle<IList<AudioSourceSettings>> _handles;
        private readonly AssetReference _sourcePrefabConfigReference;
        private AsyncOperationHandle<AudioSourcePrefab> _prefabConfigHandle;
        private AsyncOperationHandle<GameObject> _prefabHandle;

        public AudioSourcePool(IConfigLocator configLocator)
        {
            // Stores the Addressables label for all AudioSourceSettings assets and the reference
            // to the prefab config. Nothing is loaded until LoadConfigs.
            _configsLabel = configLocator.TryGetManyConfigAssetReferences<AudioSourceSettings>();
            _sourcePrefabConfigReference = configLocator.TryGetConfigAssetReference<AudioSourcePrefab>();
        }

        public async UniTask LoadConfigs()
        {
            _prefabConfigHandle = Addressables.LoadAssetAsync<AudioSourcePrefab>(_sourcePrefabConfigReference);
            _handles = Addressables.LoadAssetsAsync<AudioSourceSettings>(_configsLabel, null);
            await UniTask.WhenAll(_prefabConfigHandle.ToUniTask(), _handles.ToUniTask());

            // The prefab reference lives inside the loaded config, so this load can start only
            // after the first wait.
            _prefabHandle = Addressables.LoadAssetAsync<GameObject>(_prefabConfigHandle.Result.sourcePrefab);
            // ToDictionary throws if two settings assets share a sourceType.
            _settings = _handles.Result.ToDictionary(x => x.sourceType);

            await _prefabHandle.ToUniTask();
            
            // No get callback is set. Collection checking is on, so releasing a source twice
            // throws. The default capacity is 10 and the pool keeps at most 20 released sources;
            // extra releases go to OnDestroyItem.
            _pool = new ObjectPool<AudioSource>(CreateItem, null, OnRelease, OnDestroyItem, true, 10, 20);
        }

        private AudioSource CreateItem()
        {
            AudioSource source = UnityEngine.Object.Instantiate(_prefabHandle.Result).GetComponent<AudioSource>();
            source.name = "PooledAudioSource";
            // Pooled sources survive scene loads, so one fetched in one scene stays usable after a
            // scene change.
            UnityEngine.Object.DontDestroyOnLoad(source);
            return source;
        }
        
        private void OnGet(AudioSource source)
        {
        }

        private void OnRelease(AudioSource source)
        {
            // A source whose object Unity has already destroyed compares false here and is
            // skipped.
            if (!source)
                return;

            source.Stop();
            source.resource = null;
            // Clearing the follow target stops a reused source from tracking the object it
            // followed before.
            source.GetComponent<AudioSourceFollower>().FollowTarget = null;
        }
        
        private void OnDestroyItem(AudioSource source)
        {
            UnityEngine.Object.Destroy(source.gameObject);
        }

        public AudioSource GetSource(AudioSourceType sourceType)
        {
            AudioSource result = _pool.Get();
            // A sourceType with no settings asset throws KeyNotFoundException after the source has
            // already been taken from the pool.
            result.spatialBlend = _settings[sourceType].spatialBlend;
            return result;
        }

        public void ReleaseSource(AudioSource source)
        {
            _pool.Release(source);
        }

        public void Dispose()
        {
            Addressables.Release(_handles);
            Addressables.Release(_prefabConfigHandle);
            
            if (_sourcePrefab)
                Addressables.Release(_sourcePrefab);
        }
    }
}
