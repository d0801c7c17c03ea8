// Part of the device screen (a stand-in for the device's display): counts the app's HTTP requests
// in flight, from the events .NET's HTTP handler reports, so the screen can wait for them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace DeviceScreen
{
    internal sealed class HttpRequests : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private const string HandlerListener = "HttpHandlerDiagnosticListener";
        private const string RequestStart = "System.Net.Http.HttpRequestOut.Start";
        private const string RequestStop = "System.Net.Http.HttpRequestOut.Stop";

        private static int _inFlight;
        private static long _lastChange = Environment.TickCount64;

        /// <summary>How long no request has been in flight (zero while one is).</summary>
        public static TimeSpan QuietTime => Volatile.Read(ref _inFlight) > 0
            ? TimeSpan.Zero
            : TimeSpan.FromMilliseconds(Environment.TickCount64 - Interlocked.Read(ref _lastChange));

        public static void Start()
        {
            DiagnosticListener.AllListeners.Subscribe(new HttpRequests());
        }

        void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
        {
            if (listener.Name == HandlerListener)
                listener.Subscribe(this);
        }

        void IObserver<KeyValuePair<string, object>>.OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == RequestStart)
                Interlocked.Increment(ref _inFlight);
            else if (value.Key == RequestStop)
                Interlocked.Decrement(ref _inFlight);
            else
                return;
            Interlocked.Exchange(ref _lastChange, Environment.TickCount64);
        }

        void IObserver<DiagnosticListener>.OnCompleted()
        {
        }

        void IObserver<DiagnosticListener>.OnError(Exception error)
        {
        }

        void IObserver<KeyValuePair<string, object>>.OnCompleted()
        {
        }

        void IObserver<KeyValuePair<string, object>>.OnError(Exception error)
        {
        }
    }
}
