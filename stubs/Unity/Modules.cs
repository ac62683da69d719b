// Plain stand-ins for the small parts of Unity's packages: UI, Audio, Rendering (GPU readback), URP, Pool,
// Input System's EnhancedTouch and Burst.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color { get; set; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }
}

namespace UnityEngine.Rendering
{
    public enum IndexFormat
    {
        UInt16,
        UInt32
    }

    public struct AsyncGPUReadbackRequest
    {
        internal Task<byte[]> task;

        public bool hasError => !task.IsCompletedSuccessfully;

        /// <summary>
        /// Returns the raw byte array for any T, where Unity returns a NativeArray&lt;T&gt;.
        /// </summary>
        public byte[] GetData<T>() => task.Result;
    }

    public static class AsyncGPUReadback
    {
        // Hands back the texture's bytes (RGBA32) on the next frame.
        public static AsyncGPUReadbackRequest Request(RenderTexture src, int mipIndex, TextureFormat dstFormat) => new()
        {
            task = Engine.NextFrame(() => Enumerable.Repeat(new[] { src.color.r, src.color.g, src.color.b, src.color.a }, src.pixels)
                .SelectMany(x => x).Select(x => (byte)(x * 255)).ToArray())
        };
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        public bool renderPostProcessing { get; set; }
    }

    public static class CameraExtensions
    {
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera)
            => camera.GetComponent<UniversalAdditionalCameraData>() ?? camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
    }
}

namespace UnityEngine.Pool
{
    public interface IObjectPool<T> where T : class
    {
        T Get();
        void Release(T element);
    }

    public class ObjectPool<T> : IObjectPool<T> where T : class
    {
        private readonly Stack<T> _inactive = new();
        private readonly Func<T> _createFunc;
        private readonly Action<T> _actionOnRelease;

        /// <summary>
        /// Only createFunc and actionOnRelease are kept: actionOnGet and actionOnDestroy never run,
        /// and there is no double-release check or maxSize limit, unlike Unity's ObjectPool.
        /// </summary>
        public ObjectPool(Func<T> createFunc, Action<T> actionOnGet, Action<T> actionOnRelease, Action<T> actionOnDestroy,
            bool collectionCheck, int defaultCapacity, int maxSize)
        {
            _createFunc = createFunc;
            _actionOnRelease = actionOnRelease;
        }

        public T Get() => _inactive.Count > 0 ? _inactive.Pop() : _createFunc();

        public void Release(T element)
        {
            _actionOnRelease(element);
            _inactive.Push(element);
        }
    }
}

namespace Unity.Burst
{
    public class BurstDiscardAttribute : System.Attribute
    {
    }
}

namespace UnityEngine.InputSystem.EnhancedTouch
{
    public class Touch
    {
    }
}
