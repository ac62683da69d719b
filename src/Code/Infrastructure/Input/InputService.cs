/*
 * Wraps the game's Input System action asset. LoadConfigs fetches InputConfig through the config
 * locator and stores its actions. After that, maps can be enabled, disabled or searched by the
 * name of an ActionMappings member. Every other method reads the stored asset, so LoadConfigs must
 * finish first.
 */
using Code.Infrastructure.Configs;
using Cysharp.Threading.Tasks;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;

namespace Code.Infrastructure.Input
{
    public interface IInputService
    {
        void EnableMap(ActionMappings map);
        void DisableMap(ActionMappings map);
        InputAction GetAction(ActionMappings map, string actionName);
    }

    public interface IInputServiceInitializer
    {
        UniTask LoadConfigs();
    }

    public class InputService : IInputService, IInputServiceInitializer
    {
        private readonly IConfigLocator _configLocator;
        private InputActionAsset _inputActions;

        public InputService(IConfigLocator configLocator)
        {
            _configLocator = configLocator;
        }

        public async UniTask LoadConfigs()
        {
            var config = await Addressables.LoadAssetAsync<InputConfig>(_configLocator.TryGetConfigAssetReference<InputConfig>()).ToUniTask();
            _inputActions = config.inputActions;
        }

        /// <summary>
        /// Maps are found by the enum member's name, so each ActionMappings value must match a map
        /// name in the asset.
        /// </summary>
        public void EnableMap(ActionMappings map) => _inputActions.FindActionMap(map.ToString()).Enable();

        public void DisableMap(ActionMappings map) => _inputActions.FindActionMap(map.ToString()).Disable();

        /// <summary>
        /// FindAction gives null for an action name that the map does not contain.
        /// </summary>
        public InputAction GetAction(ActionMappings map, string actionName)
            => _inputActions.FindActionMap(map.ToString()).FindAction(actionName);
    }
}
