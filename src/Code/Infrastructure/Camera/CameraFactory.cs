/*
 * Creates the camera and the object that drives the camera state machine. CreateCameraStateMachine
 * loads CameraFactorySettings through the config locator, instantiates its prefab, keeps it across
 * scene loads and returns its Camera component. CreateCameraStateMachineRunner adds a persistent
 * GameObject whose Update ticks the given state machine every frame.
 */
using Code.Infrastructure.Configs;
using Code.Infrastructure.Generators;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Code.Infrastructure.Camera
{
    public interface ICameraFactory
    {
        UniTask<CameraLoadedData> CreateCameraStateMachine();
        void CreateCameraStateMachineRunner(CameraStateMachine stateMachine);
    }

    [CreateAssetMenu(fileName = "CameraFactorySettings", menuName = "Configs/CameraFactorySettings")]
    [Config("Configs/CameraFactorySettings", false, false)]
    public class CameraFactorySettings : ScriptableObject
    {
        public GameObject cameraPrefab;
    }

    public class CameraStateMachineRunner : MonoBehaviour
    {
        public CameraStateMachine StateMachine { get; set; }

        private void Update()
        {
            // StateMachine must be set before the first Update. CreateCameraStateMachineRunner
            // sets it right after adding the component.
            StateMachine.Tick();
        }
    }

    public class CameraFactory : ICameraFactory
    {
        private readonly IConfigLocator _configLocator;

        public CameraFactory(IConfigLocator configLocator)
        {
            _configLocator = configLocator;
        }

        public async UniTask<CameraLoadedData> CreateCameraStateMachine()
        {
            var settings = await Addressables.LoadAssetAsync<CameraFactorySettings>(_configLocator.TryGetConfigAssetReference<CameraFactorySettings>()).ToUniTask();
            var camera = Object.Instantiate(settings.cameraPrefab);
            Object.DontDestroyOnLoad(camera);
            // GetComponent gives null if the prefab's root object has no Camera.
            return new CameraLoadedData { Camera = camera.GetComponent<UnityEngine.Camera>() };
        }

        public void CreateCameraStateMachineRunner(CameraStateMachine stateMachine)
        {
            var runner = new GameObject(nameof(CameraStateMachineRunner)).AddComponent<CameraStateMachineRunner>();
            Object.DontDestroyOnLoad(runner);
            runner.StateMachine = stateMachine;
        }
    }
}
