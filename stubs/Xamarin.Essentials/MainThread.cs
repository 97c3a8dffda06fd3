// Stand-in for Xamarin.Essentials.MainThread: runs the work at once when the caller is already
// on the main thread, else hands it to Xamarin.Forms' Device.BeginInvokeOnMainThread (the host's
// platform services decide what the main thread is).
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (Device.IsInvokeRequired) Device.BeginInvokeOnMainThread(action);
            else action();
        }

        public static Task InvokeOnMainThreadAsync(Action action) =>
            InvokeOnMainThreadAsync(() =>
            {
                action();
                return Task.FromResult(true);
            });

        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) =>
            InvokeOnMainThreadAsync(async () =>
            {
                await funcTask().ConfigureAwait(false);
                return true;
            });

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask)
        {
            var tcs = new TaskCompletionSource<T>();
            BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    tcs.SetResult(await funcTask());
                }
                catch (Exception e)
                {
                    tcs.SetException(e);
                }
            });
            return tcs.Task;
        }
    }
}
