/*
 * Declares three parameterless sync-scheduling calls that return nothing, so no outcome reaches
 * the caller.
 */
namespace CALBETOR.Mobile.FL.Android.Services.Scheduler
{
    public interface ISchedulerService
    {
        void ScheduleSync();
        void RemoveSync();
        void RequestSync();
    }
}
