// Stand-in for the HockeyApp analytics package (an analytics service, not rebuilt): it records
// each event it is given, with its properties and measurements, on the standard error stream.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HockeyApp
{
    public static class MetricsManager
    {
        public static void TrackEvent(string eventName, Dictionary<string, string> properties, Dictionary<string, double> measurements)
        {
            var values = (properties ?? new Dictionary<string, string>()).Select(p => $"{p.Key}={p.Value}")
                .Concat((measurements ?? new Dictionary<string, double>()).Select(m => $"{m.Key}={m.Value}"));
            Console.Error.WriteLine($"[event] {eventName} {string.Join(", ", values)}");
        }
    }
}
