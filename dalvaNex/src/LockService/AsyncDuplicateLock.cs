/*
 * Serialises work per key: callers asking for the same key are admitted one at a time, while
 * different keys proceed independently. GetOrCreate hands out a one-slot semaphore from a shared
 * dictionary and counts its users, Lock or LockAsync waits on it, and the returned Releaser's
 * Dispose drops the count, removes the entry at zero and frees the slot.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace dalvaNex.LockService
{
    /// <summary>
    /// Keyed lock usable both synchronously and with async/await,<br>
    /// backed by reference counted semaphores that are removed once no longer in use
    /// </summary>
    public sealed class AsyncDuplicateLock
    {
        /// <summary>
        /// Static, so every instance shares the same keys; keys match through Equals and
        /// GetHashCode, so the LockType objects compare by reference.
        /// </summary>
        private static readonly Dictionary<object, RefCounted<SemaphoreSlim>> SemaphoreSlims = new Dictionary<object, RefCounted<SemaphoreSlim>>();

        private SemaphoreSlim GetOrCreate(object key)
        {
            RefCounted<SemaphoreSlim> item;
            lock (SemaphoreSlims)
            {
                if (SemaphoreSlims.TryGetValue(key, out item))
                {
                    // Counted before waiting, so a queued waiter keeps the entry alive: A holds K
                    // (count 1), B arrives (count 2), A releases (count 1), and B is still waiting
                    // on the same semaphore.
                    ++item.RefCount;
                }
                else
                {
#pragma warning disable CA2000 // Dispose objects before losing scope
                    item = new RefCounted<SemaphoreSlim>(new SemaphoreSlim(1, 1));
#pragma warning restore CA2000 // Dispose objects before losing scope
                    SemaphoreSlims[key] = item;
                }
            }

            return item.Value;
        }

        public IDisposable Lock(object key)
        {
            GetOrCreate(key).Wait();
            return new Releaser { Key = key };
        }

        public async Task<IDisposable> LockAsync(object key)
        {
            await GetOrCreate(key).WaitAsync().ConfigureAwait(false);
            return new Releaser { Key = key };
        }

        private sealed class RefCounted<T>
        {
            public RefCounted(T value)
            {
                RefCount = 1;
                Value = value;
            }

            public int RefCount { get; set; }
            public T Value { get; private set; }
        }

        private sealed class Releaser : IDisposable
        {
            public object Key { get; set; }

            public void Dispose()
            {
                RefCounted<SemaphoreSlim> item;
                lock (SemaphoreSlims)
                {
                    item = SemaphoreSlims[Key];
                    --item.RefCount;
                    if (item.RefCount == 0)
                        SemaphoreSlims.Remove(Key);
                }

                // Released outside the dictionary lock and after the count update, so a waiter
                // woken here already holds its own count.
                item.Value.Release();
            }
        }
    }
}
