/*
 * An asset referencing the Input System action asset that InputService loads as a single config.
 */
using Code.Infrastructure.Generators;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Code.Infrastructure.Input
{
    [CreateAssetMenu(fileName = "InputConfig", menuName = "Configs/InputConfig")]
    [Config("Configs/InputConfig", false, false)]
    public class InputConfig : ScriptableObject
    {
        public InputActionAsset inputActions;
    }
}
