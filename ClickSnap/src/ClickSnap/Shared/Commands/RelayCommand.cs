using System;
using System.Threading;
using System.Threading.Tasks;

namespace ClickSnap.Shared.Commands
{
    /// <summary>
    /// RelayCommand that doesn't support parameters
    /// </summary>
    public partial class RelayCommand : RelayCommand<object, object>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommand"/> class.
        /// </summary>
        /// <param name="action">the action for the command</param>
        public RelayCommand(Func<CancellationToken, Task> action) : this(action, null)
        {
        }
    }

    /// <summary>
    /// Implementation of <see cref="RelayCommand{TEventArgs}"/> that supports
    /// events without parameters.
    /// </summary>
    /// <typeparam name="TEventArgs">Specific sender arguments class 
    /// that the command consumes.</typeparam>
    public partial class RelayCommand<TEventArgs> : RelayCommand<object, TEventArgs>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommand{TEventArgs}"/> class.
        /// </summary>
        /// <param name="action">the action for the command</param>
        public RelayCommand(Func<CancellationToken, Task<TEventArgs>> action) : this(action, null)
        {
        }
    }
}
