// Plain stand-in for Unity's Input System (UnityEngine.InputSystem): an actions asset read from Unity's .inputactions
// JSON, maps by name, actions with performed/canceled. The host plays the device through Perform and Cancel.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject
    {
        private List<InputActionMap> _maps;

        public static InputActionAsset FromJson(string json) => new()
        {
            _maps = JsonDocument.Parse(json).RootElement.GetProperty("maps").EnumerateArray().Select(map => new InputActionMap(
                map.GetProperty("name").GetString(),
                map.GetProperty("actions").EnumerateArray().Select(x => x.GetProperty("name").GetString()))).ToList()
        };

        public InputActionMap FindActionMap(string nameOrId) => _maps.Single(x => x.name == nameOrId);
    }

    public class InputActionMap
    {
        private readonly List<InputAction> _actions;

        public InputActionMap(string name, IEnumerable<string> actionNames)
        {
            this.name = name;
            _actions = actionNames.Select(x => new InputAction(x, this)).ToList();
        }

        public string name { get; }
        public bool enabled { get; private set; }

        public InputAction FindAction(string actionNameOrId) => _actions.Single(x => x.name == actionNameOrId);
        public void Enable() => enabled = true;
        public void Disable() => enabled = false;
    }

    public class InputAction
    {
        private readonly InputActionMap _map;

        public InputAction(string name, InputActionMap map)
        {
            this.name = name;
            _map = map;
        }

        public string name { get; }

        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        // The device's part: an action only fires while its map is enabled.
        public void Perform(object value)
        {
            if (_map.enabled)
                performed?.Invoke(new CallbackContext(value));
        }

        public void Cancel()
        {
            if (_map.enabled)
                canceled?.Invoke(new CallbackContext(null));
        }

        public readonly struct CallbackContext
        {
            private readonly object _value;

            public CallbackContext(object value) => _value = value;

            public TValue ReadValue<TValue>() where TValue : struct => _value is TValue value ? value : default;
        }
    }
}

namespace UnityEngine.InputSystem.EnhancedTouch
{
    public class Touch
    {
    }
}
