/*
 * Wraps a MessagingCenter message name as an ICommand that broadcasts that message with a typed
 * sender as its source. The constructor stores the message name and a required action, and
 * captures a synchronization context. CanExecute returns true for any parameter.
 */
using System;
using System.Threading;
using System.Windows.Input;
using Xamarin.Forms;

namespace ClickSnap
{
    public class MessageCommand<TSender> : ICommand where TSender : class
    {
        protected readonly string message;
        protected readonly Action<TSender, CancellationToken> action;
        protected readonly SynchronizationContext context;

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// The action must be non-null or an ArgumentNullException is thrown, while the message is
        /// stored as given.
        /// </summary>
        public MessageCommand(string message, Action<TSender, CancellationToken> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            this.message = message;
            this.action = action;

            // A thread with no current context, such as a thread-pool thread, gets a plain new
            // SynchronizationContext instead.
            var syncContext = SynchronizationContext.Current;

            if (syncContext == null)
            {
                syncContext = new SynchronizationContext();
            }

            this.context = syncContext;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter = null)
        {
        }

        /// <summary>
        /// Sends the stored message with this sender as its source, so only subscribers registered
        /// for that message name and sender type receive it.
        /// </summary>
        public void Execute(TSender sender)
        {
            MessagingCenter.Send(sender, message);
        }
    }
}
