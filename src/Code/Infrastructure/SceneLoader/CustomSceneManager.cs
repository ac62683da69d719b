/*
 * Loads scenes additively by SceneId and gives each loaded scene its own Reflex container, a child
 * of the parent container. LoadConfigs must finish first, because it fills the path array that
 * every other method indexes with the SceneId's integer value. Loading awaits the scene, collects
 * the IInstaller components under its root objects, adds the caller's extra bindings and stores
 * the built container under the id. Unloading disposes that container before the scene is
 * unloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Code.Infrastructure.Configs;
using Cysharp.Threading.Tasks;
using Reflex.Core;
using UnityEngine.AddressableAssets;
using UnityEngine.SceneManagement;

namespace Code.Infrastructure.SceneLoader
{
    public interface ISceneLoader
    {
        UniTask<Container> LoadSceneAsync(SceneId sceneId, Action<ContainerBuilder> extraBindings);
        UniTask UnloadSceneAsync(SceneId sceneId);
    }

    public interface ICustomSceneManagerInitializer
    {
        UniTask LoadConfigs();
    }

    public interface ISceneContainerManager
    {
        Container BuildSceneContainer(Scene scene, Action<ContainerBuilder> extraBindings);
    }

    public class CustomSceneManager : ISceneLoader, ICustomSceneManagerInitializer, ISceneContainerManager
    {
        private readonly IConfigLocator _configLocator;
        private readonly Container _parentContainer;
        /// <summary>
        /// Containers of loaded scenes, keyed by id, so that unloading can dispose the matching
        /// one.
        /// </summary>
        private readonly Dictionary<SceneId, Container> _sceneContainers = new();
        private string[] _scenePaths;

        public CustomSceneManager(IConfigLocator configLocator, Container parentContainer)
        {
            _configLocator = configLocator;
            _parentContainer = parentContainer;
        }

        public async UniTask LoadConfigs()
        {
            var config = await Addressables.LoadAssetAsync<ScenesConfig>(_configLocator.TryGetConfigAssetReference<ScenesConfig>()).ToUniTask();
            _scenePaths = config.scenePaths;
        }

        public async UniTask<Container> LoadSceneAsync(SceneId sceneId, Action<ContainerBuilder> extraBindings)
        {
            // Additive mode keeps the scenes that are already open. The scene's root objects,
            // which BuildSceneContainer reads, exist only after this await.
            await SceneManager.LoadSceneAsync(_scenePaths[(int)sceneId], LoadSceneMode.Additive).ToUniTask();
            var container = BuildSceneContainer(SceneManager.GetSceneByPath(_scenePaths[(int)sceneId]), extraBindings);
            _sceneContainers[sceneId] = container;
            return container;
        }

        public async UniTask UnloadSceneAsync(SceneId sceneId)
        {
            // A scene that is not loaded is skipped, so a repeated unload does nothing.
            if (!SceneManager.GetSceneByPath(_scenePaths[(int)sceneId]).isLoaded)
                return;

            if (_sceneContainers.Remove(sceneId, out var container))
                container.Dispose();

            await SceneManager.UnloadSceneAsync(_scenePaths[(int)sceneId]).ToUniTask();
        }

        public Container BuildSceneContainer(Scene scene, Action<ContainerBuilder> extraBindings)
        {
            // Bindings that are missing here resolve from the parent container.
            var builder = new ContainerBuilder().SetParent(_parentContainer);
            foreach (var installer in scene.GetRootGameObjects().SelectMany(x => x.GetComponentsInChildren<IInstaller>()))
                installer.InstallBindings(builder);

            // Runs after the scene's installers. extraBindings must not be null, or this call
            // throws.
            extraBindings(builder);
            return builder.Build();
        }
    }
}
