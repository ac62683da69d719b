/*
 * Sets up the dependency container and boots the game once it is built. InstallBindings locks the
 * cursor, finds the scene canvas and registers the services as singletons, several under more than
 * one interface. It also hooks Bootstrap to run when the container is built. Bootstrap chains each
 * service's config loading into one Loading. Its completion callback starts the app state machine
 * in TestingState. Two of those steps, camera setup and UI factory setup, also report to a second
 * Loading that gives the UI canvas the loaded camera.
 */
using Code.Infrastructure.App;
using Code.Infrastructure.Audio;
using Code.Infrastructure.Camera;
using Code.Infrastructure.Configs;
using Code.Infrastructure.Input;
using Code.Infrastructure.Loadings;
using Code.Infrastructure.Particles;
using Code.Infrastructure.SceneLoader;
using Code.Infrastructure.UI;
using Code.Infrastructure.Volume;
using Cysharp.Threading.Tasks;
using Reflex.Core;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using Touch = UnityEngine.InputSystem.EnhancedTouch.Touch;

namespace Code.Game
{
    public class PapaInstaller : MonoBehaviour, IInstaller
    {
        /// <summary>
        /// Shared by InitializeCamera and InitializeUIFactory. Each reports one step to it, so the
        /// canvas camera is set only after both have run.
        /// </summary>
        private Loading _ui2CamLoading;
        /// <summary>
        /// Set only in Bootstrap. Until then the lambdas and async steps that read it cannot run.
        /// </summary>
        private Container _container;
        private Canvas _canvas;

        public void InstallBindings(ContainerBuilder containerBuilder)
        {
            Debug.Log("Bindings installation");
            Cursor.lockState = CursorLockMode.Locked;
            // Looked up here, before the container exists. InitializeUIFactory later hands it to
            // the UI factory.
            _canvas = FindAnyObjectByType<Canvas>();

            InitLoadings();

            // Bootstrap needs the finished container to resolve services, so it is deferred to
            // this event rather than called here.
            containerBuilder.OnContainerBuilt += Bootstrap;
            
            // Eager registrations are built as soon as the container is built. Lazy ones, such as
            // the state machines below, are built on first resolve.
            containerBuilder.RegisterType(typeof(ConfigLocator), new[] { typeof(IConfigLocator) }, Reflex.Enums.Lifetime.Singleton,
                Reflex.Enums.Resolution.Eager);
            // One CustomSceneManager instance serves all three interfaces, so scene loading,
            // initialization and scene-container access share its state.
            containerBuilder.RegisterType(typeof(CustomSceneManager), new[] { typeof(ISceneLoader), typeof(ICustomSceneManagerInitializer), typeof(ISceneContainerManager) },
                Reflex.Enums.Lifetime.Singleton, Reflex.Enums.Resolution.Eager);
            containerBuilder.RegisterType(typeof(InputService), new[] { typeof(IInputService), typeof(IInputServiceInitializer) },
                Reflex.Enums.Lifetime.Singleton, Reflex.Enums.Resolution.Eager);

            // Registered without interfaces, so callers resolve the concrete AppStateMachine and
            // AppStateMachineContext, as EssentialLoadEnded does.
            containerBuilder.RegisterType(typeof(AppStateMachine),
                Reflex.Enums.Lifetime.Singleton, Reflex.Enums.Resolution.Lazy);
            containerBuilder.RegisterType(typeof(AppStateMachineContext),
                Reflex.Enums.Lifetime.Singleton, Reflex.Enums.Resolution.Lazy);

            containerBuilder.RegisterType(typeof(CameraFactory), new[] { typeof(ICameraFactory) }, Reflex.Enums.Lifetime.Singleton,
                Reflex.Enums.Resolution.Lazy);
            containerBuilder.RegisterType(typeof(CameraStateMachine),
                Reflex.Enums.Lifetime.Singleton, Reflex.Enums.Resolution.Lazy);
            containerBuilder.RegisterType(typeof(CameraStateMachineContext),
                Reflex.Enums.Lifetime.Singleton, Reflex.Enums.Resolution.Lazy);
            
            
            // The UI factory is not in Bootstrap's LoadConfigs chain. Its configs load inside
            // InitializeUIFactory, which must also set the canvas afterwards.
            containerBuilder.RegisterType(typeof(UIFactory), new[] { typeof(IUIFactory), typeof(IUIFactoryInitializer) },
                Reflex.Enums.Lifetime.Singleton, Reflex.Enums.Resolution.Eager);
            
            containerBuilder.RegisterType(typeof(VolumeService), new[] { typeof(IVolumeService)},
                Reflex.Enums.Lifetime.Singleton, Reflex.Enums.Resolution.Lazy);
            containerBuilder.RegisterType(typeof(VolumeFactory), new[] { typeof(IVolumeFactory), typeof(IVolumeFactoryInitializer)},
                Reflex.Enums.Lifetime.Singleton, Reflex.Enums.Resolution.Eager);
            
            containerBuilder.RegisterType(typeof(AudioFactory), new[] { typeof(IAudioFactory), typeof(IAudioFactoryInitializer)},
                Reflex.Enums.Lifetime.Singleton, Reflex.Enums.Resolution.Eager);
            containerBuilder.RegisterType(typeof(AudioSourcePool), new[] { typeof(IAudioSourcePool), typeof(IAudioSourcePoolInitializer)},
                Reflex.Enums.Lifetime.Singleton, Reflex.Enums.Resolution.Eager);
            containerBuilder.RegisterType(typeof(AudioService), new[] { typeof(IAudioService), typeof(IAudioServiceInitializer)},
                Reflex.Enums.Lifetime.Singleton, Reflex.Enums.Resolution.Eager);
            
            // One pool manager instance serves both the factory-facing and the service-facing
            // interface.
            containerBuilder.RegisterType(typeof(ParticlePoolManager), new[] { typeof(IParticlePoolManagerForFabric), typeof(IParticlePoolManagerForService) },
                Reflex.Enums.Lifetime.Singleton, Reflex.Enums.Resolution.Eager);
            containerBuilder.RegisterType(typeof(ParticleLoader), new[] { typeof(IParticleLoader), typeof(IParticleLoaderInitializer)},
                Reflex.Enums.Lifetime.Singleton, Reflex.Enums.Resolution.Eager);
            containerBuilder.RegisterType(typeof(ParticleService), new[] { typeof(IParticleService) },
                Reflex.Enums.Lifetime.Singleton, Reflex.Enums.Resolution.Eager);
        }

        /// <summary>
        /// The count of 2 matches the two DoProgress calls, one in InitializeCamera and one in
        /// InitializeUIFactory. The callback reads the camera that InitializeCamera stores in
        /// CameraStateMachineContext and passes it to the UI factory as the canvas camera.
        /// </summary>
        private void InitLoadings()
        {
            _ui2CamLoading = new Loading(2, () =>
            {
                var camera = _container.Resolve<CameraStateMachineContext>().cameraLoadedData.Camera;
                _container.Resolve<IUIFactoryInitializer>().SetCanvasCamera(camera);
            });
        }

        /// <summary>
        /// Each AttachProcess argument is a method group, so every initializer is resolved while
        /// the chain is built and only its method is handed to Loading. The count of 0 and
        /// EssentialLoadEnded as the callback make the app start depend on the attached processes.
        /// </summary>
        private void Bootstrap(Container container)
        {
            _container = container;

            new Loading(0, () => EssentialLoadEnded(_container))
                .AttachProcess(container.Resolve<ICustomSceneManagerInitializer>().LoadConfigs)
                .AttachProcess(container.Resolve<IInputServiceInitializer>().LoadConfigs)
                .AttachProcess(InitializeCamera)
                .AttachProcess(InitializeUIFactory)
                .AttachProcess(container.Resolve<IVolumeFactoryInitializer>().LoadConfigs)
                .AttachProcess(container.Resolve<IParticleLoaderInitializer>().LoadConfigs)
                .AttachProcess(container.Resolve<IAudioSourcePoolInitializer>().LoadConfigs)
                .AttachProcess(container.Resolve<IAudioFactoryInitializer>().LoadConfigs)
                .AttachProcess(container.Resolve<IAudioServiceInitializer>().LoadMixerAsset);
        }

        /// <summary>
        /// The context gets the state machine before the first switch, so states can reach it
        /// through Context.StateMachine. The switch is not awaited; Forget lets it run on its own.
        /// </summary>
        private void EssentialLoadEnded(Container container)
        {
            var stateMachine = container.Resolve<AppStateMachine>();
            container.Resolve<AppStateMachineContext>().StateMachine = stateMachine;
            stateMachine.SwitchState(AppStates.TestingState).Forget();
        }

        /// <summary>
        /// Builds the camera, stores its loaded data in the shared camera context, and puts the
        /// camera state machine in CameraMode.None before the runner is created. Post-processing is
        /// turned on in the URP camera data. The last step counts as one of the two progress steps
        /// of _ui2CamLoading.
        /// </summary>
        private async UniTask InitializeCamera()
        {
            var cameraFactory = _container.Resolve<ICameraFactory>();
            var cameraLoadedData = await cameraFactory.CreateCameraStateMachine();
            _container.Resolve<CameraStateMachineContext>().cameraLoadedData = cameraLoadedData;
            var stateMachine = _container.Resolve<CameraStateMachine>();
            await stateMachine.SwitchState(CameraMode.None);
            cameraFactory.CreateCameraStateMachineRunner(stateMachine);

            var additionalData = cameraLoadedData.Camera.GetUniversalAdditionalCameraData();
            additionalData.renderPostProcessing = true;

            _ui2CamLoading.DoProgress();
        }

        /// <summary>
        /// The canvas is set only after the factory's configs have loaded. This step is the second
        /// progress report to _ui2CamLoading.
        /// </summary>
        private async UniTask InitializeUIFactory()
        {
            var uiFactory = _container.Resolve<IUIFactoryInitializer>();
            await uiFactory.LoadConfigs();
            uiFactory.SetCanvas(_canvas);

            _ui2CamLoading.DoProgress();
        }
    }
}
