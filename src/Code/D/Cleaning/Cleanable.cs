/*
 * A reactive cleaned flag and clean progress that cleanable objects share for observers.
 */
using R3;
using UnityEngine;

namespace Code.D.Cleaning
{
    public class Cleanable : MonoBehaviour
    {
        public ReactiveProperty<bool> Cleaned { get; } = new();
        public ReactiveProperty<float> CleanProgress { get; } = new();
    }
}
