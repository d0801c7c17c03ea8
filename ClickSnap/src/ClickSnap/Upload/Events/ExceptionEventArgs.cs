/*
 * Wraps a single Exception as event data so an upload event can hand a failure to its handlers.
 */
using System;
namespace ClickSnap.Upload.Events
{
    public class ExceptionEventArgs : EventArgs
    {
        private Exception ex;
        public Exception Exception
        {
            get => ex;
            set => ex = value;
        }

        public ExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }
    }
}
