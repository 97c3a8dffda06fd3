using System;

namespace dalvaNex.LockService
{
    /// <summary>
    /// Allows velterio to lock all its methods so only one can run at a time<br />
    /// Not even reads are allowed, so will be highly limiting...
    /// </summary>
    /// <typeparam name="T">Returned type</typeparam>
    public class GlobalLock<T>
    {
        /// <summary>
        /// Static per closed generic type, so GlobalLock&lt;int&gt; and GlobalLock&lt;string&gt;
        /// use separate locks.
        /// </summary>
        private static readonly object _lockObject = new object();

        public T Result { get; set; }

        public GlobalLock(Func<T> @try)
        {
            lock (_lockObject)
            {
                Result = @try();
            }
        }
    }
}
