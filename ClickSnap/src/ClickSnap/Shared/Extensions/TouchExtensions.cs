/*
 * Throttles taps: an action runs unless the source's tap lock is set and the last accepted tap is
 * within a configured seconds interval. The last-tap time is static and shared by all sources.
 */
using System;
using System.Threading.Tasks;
using ApiServices;
using ClickSnap.Shared.ViewModels;

namespace ClickSnap.Shared.Extensions
{
    public static class TouchExtensions
    {
        private static DateTime LastTapTime = DateTime.Now;
        private static readonly double preventMoreTapThanOnePerSecond = ResourceData.GetDouble(0);

        public static async Task AcquireTapLock(this ITapLock source, Func<Task> action)
        {
            var tapLock = source.TapLock;

            if (tapLock.IsLocked && (!(LastTapTime.AddSeconds(preventMoreTapThanOnePerSecond) < DateTime.Now)))
            {
                // Make sure we've not tapped within the last second
                return;
            }

            if (!tapLock.IsLocked)
            {
                tapLock.IsLocked = true;
                // Written back through the property so the source keeps the locked state.
                source.TapLock = tapLock;
            }

            LastTapTime = DateTime.Now;

            await action();
        }

        public static void Reset()
        {
            // Backdates the last tap by the full interval, so the next locked call passes the time
            // check.
            LastTapTime = DateTime.Now.AddSeconds(-TouchExtensions.preventMoreTapThanOnePerSecond);
        }
    }
}
