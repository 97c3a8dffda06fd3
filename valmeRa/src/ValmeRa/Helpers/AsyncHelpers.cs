using System;
using System.Threading.Tasks;

namespace valmeRa.Helpers
{
    public static class AsyncHelpers
    {
        /// <summary>
        /// Runs the task on the thread pool and blocks until it ends, so a caller on a thread with
        /// a synchronization context does not deadlock. Exceptions come out unwrapped.
        /// </summary>
        public static T RunSync<T>(Func<Task<T>> task)
        {
            return Task.Run(task).GetAwaiter().GetResult();
        }
    }
}
