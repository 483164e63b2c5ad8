/*
 * Take pops an object from a stack, wraps it with this pool in an ObjectPoolWrapper and runs
 * OnTake, then OnTakeWrapper. Release runs OnRelease and pushes the object back. All callbacks are
 * optional fields set before first use; without OnCreate, every Take returns null.
 */
using System;
using System.Collections.Generic;

namespace AS
{
    /// <summary>
    /// Pool filled lazily on the first Take with InitializeCreateCount objects, and by
    /// ExpandCreateCount whenever it is empty. Destroyed Unity objects are skipped.
    /// </summary>
    public class ObjectPool<T> where T : class
    {
        public int InitializeCreateCount = 1;
        public int ExpandCreateCount = 1;

        public Func<T> OnCreate;
        public Action<T> OnTake;
        public Action<ObjectPoolWrapper<T>> OnTakeWrapper;
        public Action<T> OnRelease;
        public Action<T> OnObjectDestroy;

        private Stack<T> _pool = new Stack<T>();
        private bool _isInitialized = false;

        public ObjectPoolWrapper<T> Take()
        {
            if (!_isInitialized)
            {
                // The flag is set before creating, so a first call that makes nothing never
                // retries the initial batch.
                _isInitialized = true;
                Create(InitializeCreateCount);
            }

            T value = null;
            while (value == null)
            {
                // Math.Max makes an empty pool try at least one OnCreate even when
                // ExpandCreateCount is zero or less; null comes back only when that attempt yields
                // nothing live.
                if (_pool.Count == 0 && Create(Math.Max(1, ExpandCreateCount)) == 0)
                {
                    return null;
                }

                value = _pool.Pop();
                // A destroyed object popped here is dropped, and the loop pops or creates again.
                if (IsDestroyed(value))
                {
                    value = null;
                }
            }

            var wrapper = new ObjectPoolWrapper<T>(this, value);

            if (OnTake != null)
            {
                OnTake(value);
            }

            if (OnTakeWrapper != null)
            {
                OnTakeWrapper(wrapper);
            }

            return wrapper;
        }

        public void Release(T value)
        {
            if (OnRelease != null)
            {
                OnRelease(value);
            }

            // A destroyed object still gets OnRelease, then is dropped instead of pushed.
            if (!IsDestroyed(value))
            {
                _pool.Push(value);
            }
        }

        private int Create(int count)
        {
            int created = 0;
            for (int i = 0; i < count; ++i)
            {
                T value = OnCreate != null ? OnCreate() : null;
                if (!IsDestroyed(value))
                {
                    _pool.Push(value);
                    ++created;
                }
            }

            return created;
        }

        private static bool IsDestroyed(T value)
        {
            UnityEngine.Object obj = value as UnityEngine.Object;
            // Unity's Object overrides == so that a destroyed object equals null while its
            // reference does not. obj is a null reference when T is not a Unity type, which leaves
            // only the plain null test.
            return value == null || (!ReferenceEquals(obj, null) && obj == null);
        }
    }
}
