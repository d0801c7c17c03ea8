// Stand-in for the animation ticker of Xamarin.Forms' Android platform: while animations run it
// signals them on the main thread about 60 times a second.
using System.Threading;
using Android.App;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal class AndroidTicker : Ticker
    {
        private const int FrameMilliseconds = 16;

        private readonly object _gate = new object();
        private Timer _timer;
        private bool _signalQueued;

        protected override void EnableTimer()
        {
            lock (_gate)
            {
                _timer?.Dispose();
                // A thread-pool timer every 16 ms stands in for the animator frame callbacks
                // Xamarin.Forms' Android ticker uses.
                _timer = new Timer(_ => QueueSignal(), null, FrameMilliseconds, FrameMilliseconds);
            }
        }

        protected override void DisableTimer()
        {
            lock (_gate)
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        private void QueueSignal()
        {
            lock (_gate)
            {
                if (_timer == null || _signalQueued)
                    return;
                _signalQueued = true;
            }

            ActivityThread.Post(() =>
            {
                lock (_gate)
                {
                    _signalQueued = false;
                    if (_timer == null)
                        return;
                }
                SendSignals();
            });
        }
    }
}
