/*
 * Scene installer that registers the level data, its cleanables and a cleaning service, then
 * reacts to the container being built. After one frame it has the player factory inject the player
 * and keeps the scene container manager.
 */
using System;
using Cysharp.Threading.Tasks;
using Code.D.Cleaning;
using Code.Game.Gameplay.Player.Factory;
using R3;
using Reflex.Attributes;
using Reflex.Core;
using Reflex.Enums;
using Code.Infrastructure.SceneLoader;
using UnityEngine;
using IInstaller = Reflex.Core.IInstaller;

namespace Code.Game.TestingLevel
{
    public class TestingLevelSceneInstaller : MonoBehaviour, IInstaller, IDisposable
    {
        [SerializeField] private TestingLevelData testingLevelData;

        private IDisposable _onContainerBuildDisposable;
        private ISceneContainerManager _sceneContainerManager;

        public void InstallBindings(ContainerBuilder containerBuilder)
        {
            containerBuilder.RegisterValue(testingLevelData);
            containerBuilder.RegisterValue(testingLevelData.Cleanables);
            // Eager resolution creates CleaningService when the container is built rather than on
            // first request, and it is exposed only as ICleaningService.
            containerBuilder.RegisterType(typeof(CleaningService), new[] { typeof(ICleaningService) }, Lifetime.Singleton, Resolution.Eager);

            // Wraps the OnContainerBuilt event as an observable and keeps the subscription so it
            // can be released after the first build.
            _onContainerBuildDisposable = Observable.FromEvent<Container>(h => containerBuilder.OnContainerBuilt += h, h => containerBuilder.OnContainerBuilt -= h)
                .Subscribe(x => OnContainerBuilt(x).Forget());
        }

        private async UniTaskVoid OnContainerBuilt(Container container)
        {
            await UniTask.Yield();
            //by some reason not calling injection for player, yield helped
            container.Resolve<IPlayerFactory>().InjectPlayer(container);
            // Disposing unhooks the handler from the builder, so a later build does not inject the
            // player again.
            _onContainerBuildDisposable.Dispose();

            _sceneContainerManager = container.Resolve<ISceneContainerManager>();
        }

        public void Dispose()
        {
        }
    }
}
