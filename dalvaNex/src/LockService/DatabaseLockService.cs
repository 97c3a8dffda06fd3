/*
 * Runs a delegate while holding one or more keyed locks from AsyncDuplicateLock, and releases them
 * in a finally block. The Action overloads first take the TransactionLock key and wrap the action
 * in a transaction on the given connection, rolling back and rethrowing on failure. The Func
 * overloads take only the given keys and open no transaction.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace dalvaNex.LockService
{
    public class DatabaseLockService
    {
        private readonly AsyncDuplicateLock _lock;

        public DatabaseLockService(AsyncDuplicateLock @lock)
        {
            _lock = @lock;
        }

        public T ExecuteInLock<T>(Func<T> func, IEnumerable<object> lockKeys)
        {
            // Keys are taken in the order given; the semaphores are not reentrant, so a func that
            // locks a key its caller already holds waits forever.
            var keyLocks = lockKeys.Select(x => _lock.Lock(x)).ToList();
            try
            {
                return func();
            }
            finally
            {
                keyLocks.ForEach(x => x.Dispose());
            }
        }

        public void ExecuteInLock(Action action, SQLiteConnection connection, IEnumerable<object> lockKeys)
        {
            var transactionLock = _lock.Lock(LockType.TransactionLock);

            var keyLocks = lockKeys.Select(x => _lock.Lock(x)).ToList();
            try
            {
                // The transaction begins only after every lock is held, and all Action calls share
                // TransactionLock, so only one of them runs a transaction at a time.
                connection.BeginTransaction();
                action();
                connection.Commit();
            }
            catch
            {
                connection.Rollback();
                throw;
            }
            finally
            {
                keyLocks.ForEach(x => x.Dispose());
                transactionLock.Dispose();
            }
        }

        public async Task<T> ExecuteInLockAsync<T>(Func<Task<T>> func, params object[] lockKeys)
        {
            // Keys are taken one by one in the order given and all held until func completes.
            var locks = new List<IDisposable>();
            foreach (var lockKey in lockKeys)
                locks.Add(await _lock.LockAsync(lockKey));

            try
            {
                return await func();
            }
            finally
            {
                locks.ForEach(x => x.Dispose());
            }
        }

        public T ExecuteInLock<T>(Func<T> func, object lockKey) => ExecuteInLock(func, new[] { lockKey });

        public void ExecuteInLock(Action action, SQLiteConnection connection, object lockKey) => ExecuteInLock(action, connection, new[] { lockKey });
    }
}
