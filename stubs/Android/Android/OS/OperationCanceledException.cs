// Stand-in for Android.OS.OperationCanceledException: Android's exception for an operation that
// was cancelled.
using System;

namespace Android.OS
{
    public class OperationCanceledException : Exception
    {
        public OperationCanceledException()
            : base("The operation was cancelled.")
        {
        }

        public OperationCanceledException(string message)
            : base(message)
        {
        }
    }
}
