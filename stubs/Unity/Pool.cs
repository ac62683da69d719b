// Plain stand-in for Unity's object pool (UnityEngine.Pool).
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
        private readonly Action<T> _actionOnGet;
        private readonly Action<T> _actionOnRelease;
        private readonly Action<T> _actionOnDestroy;
        private readonly int _maxSize;

        public ObjectPool(Func<T> createFunc, Action<T> actionOnGet = null, Action<T> actionOnRelease = null,
            Action<T> actionOnDestroy = null, bool collectionCheck = true, int defaultCapacity = 10, int maxSize = 10000)
        {
            _createFunc = createFunc;
            _actionOnGet = actionOnGet;
            _actionOnRelease = actionOnRelease;
            _actionOnDestroy = actionOnDestroy;
            _maxSize = maxSize;
        }

        public T Get()
        {
            var element = _inactive.Count > 0 ? _inactive.Pop() : _createFunc();
            _actionOnGet?.Invoke(element);
            return element;
        }

        public void Release(T element)
        {
            _actionOnRelease?.Invoke(element);
            if (_inactive.Count < _maxSize)
                _inactive.Push(element);
            else
                _actionOnDestroy?.Invoke(element);
        }
    }
}
