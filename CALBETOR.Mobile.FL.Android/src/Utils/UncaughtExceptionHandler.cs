/*
 * Handler for uncaught Java exceptions. It logs the throwable as fatal through the injected log
 * service. It then forwards it to the handler that was the default when this instance was built,
 * or exits with status 1 if there was none.
 */
using Java.Lang;
using Thread = Java.Lang.Thread;

namespace CALBETOR.Mobile.FL.Android.Utils
{
    public class UncaughtExceptionHandler : Java.Lang.Object, Thread.IUncaughtExceptionHandler
    {
        [ServiceDependency]
        private Services.Logging.ILogService _logService;
        private Thread.IUncaughtExceptionHandler _systemUncaughtExceptionHandler;

        public UncaughtExceptionHandler()
        {
            // Field injection.
            IoC.IoCContainerUtils.InjectServiceDependencies(this);
            // Captured in the constructor, so the instance must be built before it is installed as
            // the default; otherwise it would forward to itself.
            _systemUncaughtExceptionHandler = Thread.DefaultUncaughtExceptionHandler;
        }

        public void UncaughtException(Thread t, Throwable e)
        {
            // The log write is waited for, so it finishes before the process is ended below.
            try
            {
                // Any failure, including a missing log service, is swallowed so the forwarding
                // below still runs.
                System.Threading.Tasks.Task.Run(async () => await _logService.LogFatalAsync("Fatal Exception Occurred", exception: new Exception(e))).Wait();
            }
            catch (System.Exception)
            {
            }

            if (_systemUncaughtExceptionHandler != null)
            {
                _systemUncaughtExceptionHandler.UncaughtException(t, e);
            }
            else
            {
                JavaSystem.Exit(1);
            }
        }
    }
}
