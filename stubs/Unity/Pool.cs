// Plain stand-in for Unity's object pool (UnityEngine.Pool): it keeps every released element.
using System;
using System.Collections.Generic;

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
