/*
 * Runs an async delegate on the thread pool and blocks the caller until it finishes. The pool
 * thread has no caller context, so awaits inside cannot wait on the blocked thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CALBETOR.Mobile.CrossPlatform.Common.Utility
{
    public static class AsyncHelper
    {
        private static readonly TaskFactory _taskFactory = new TaskFactory(CancellationToken.None,
            TaskCreationOptions.None,
            TaskContinuationOptions.None,
            TaskScheduler.Default);

        public static TResult RunSync<TResult>(Func<Task<TResult>> func)
        {
            var task = _taskFactory
                .StartNew(func)
                .Unwrap();
            // GetResult rethrows the task's own exception rather than an AggregateException.
            return task.GetAwaiter().GetResult();
        }

        public static void RunSync(Func<Task> func)
        {
            _taskFactory
                .StartNew(func)
                .Unwrap()
                .GetAwaiter()
                .GetResult();
        }
    }
}
