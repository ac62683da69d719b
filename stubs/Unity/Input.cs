// Plain stand-in for Unity's Input System: an actions asset from Unity's .inputactions JSON, maps and actions by name.
// The host plays the device through Perform and Cancel; an action only fires while its map is enabled.
using System;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.InputSystem;

public class InputActionAsset : ScriptableObject
{
    private InputActionMap[] _maps;

    public static InputActionAsset FromJson(string json)
        => new() { _maps = JsonDocument.Parse(json).RootElement.GetProperty("maps").EnumerateArray().Select(x => new InputActionMap(x)).ToArray() };

    /// <summary>
    /// Unlike Unity's FindActionMap, which returns null when no map matches (unless asked to
    /// throw), this stub compares names exactly and throws when none or several match.
    /// </summary>
    public InputActionMap FindActionMap(string nameOrId) => _maps.Single(x => x.name == nameOrId);
}

public class InputActionMap
{
    private readonly InputAction[] _actions;

    public InputActionMap(JsonElement map)
    {
        name = map.GetProperty("name").GetString();
        _actions = map.GetProperty("actions").EnumerateArray().Select(x => new InputAction { name = x.GetProperty("name").GetString(), map = this }).ToArray();
    }

    public string name { get; }
    public bool enabled { get; private set; }

    public InputAction FindAction(string actionNameOrId) => _actions.Single(x => x.name == actionNameOrId);
    public void Enable() => enabled = true;
    public void Disable() => enabled = false;
}

public class InputAction
{
    internal InputActionMap map;

    public string name { get; internal set; }

    public event Action<CallbackContext> performed;
    public event Action<CallbackContext> canceled;

    public void Perform(object value)
    {
        if (map.enabled)
            performed?.Invoke(new CallbackContext(value));
    }

    public void Cancel()
    {
        if (map.enabled)
            canceled?.Invoke(default);
    }

    public readonly struct CallbackContext
    {
        private readonly object _value;

        public CallbackContext(object value) => _value = value;

        /// <summary>
        /// A requested type that doesn't match the stored value gives default here, where Unity
        /// throws.
        /// </summary>
        public TValue ReadValue<TValue>() where TValue : struct => _value is TValue value ? value : default;
    }
}
