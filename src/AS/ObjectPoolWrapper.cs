namespace AS
{
    /// <summary>
    /// One Take of a pooled value. Release returns it to the pool once; later calls do nothing.
    /// </summary>
    public class ObjectPoolWrapper<T> where T : class
    {
        private ObjectPool<T> _pool;

        public T Value { get; private set; }

        public ObjectPoolWrapper(ObjectPool<T> pool, T value)
        {
            _pool = pool;
            Value = value;
        }

        public void Release()
        {
            if (_pool == null)
            {
                return;
            }

            ObjectPool<T> pool = _pool;
            _pool = null;
            pool.Release(Value);
        }
    }
}
