/*
 * Turns a running total of transferred bytes into whole-number percentages of a known total size,
 * passing each one to an IProgress<int>.
 */
using System;

namespace ClickSnap.Shared.Api.Helpers
{
    public class ProgressProvider
    {
        protected IProgress<int> progress;
        protected double size;
        protected double uploaded;

        public ProgressProvider(IProgress<int> progress, double size)
        {
            this.progress = progress;
            this.size = size;
        }

        public void Report(double length)
        {
            uploaded += length;

            // For example, 1500 of 4000 gives 37.5, which rounds to 38.
            var percent = (int)Math.Round((uploaded / size) * 100);

            if (percent > 100) percent = 100;

            progress.Report(percent);
        }
    }
}
