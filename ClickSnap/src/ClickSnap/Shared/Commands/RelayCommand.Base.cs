using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ClickSnap.Shared.Common;

namespace ClickSnap.Shared.Commands
{
    /// <summary>
    /// An asynchronous command: runs its action (with a token that is never cancelled), reports
    /// its state through Executing and any exception through Error instead of throwing to the
    /// caller.
    /// </summary>
    /// <typeparam name="TSender">The command parameter the can-execute check reads.</typeparam>
    /// <typeparam name="TEventArgs">The result of the action.</typeparam>
    public partial class RelayCommand<TSender, TEventArgs> : ICommand
    {
        private readonly Func<CancellationToken, Task<TEventArgs>> action;
        private readonly Func<TSender, bool> canExecute;

        public RelayCommand(Func<CancellationToken, Task<TEventArgs>> action, Func<TSender, bool> canExecute)
        {
            this.action = action;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        /// <summary>
        /// Executing when the action starts, Completed when it ran to the end without an error,
        /// then Finished in every case.
        /// </summary>
        public event CommandHandler<CommandStateType> Executing;

        public event CommandHandler<Exception> Error;

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter is TSender sender ? sender : default(TSender));
        }

        public async void Execute(object parameter)
        {
            await ExecuteAsync(parameter);
        }

        public async Task<TEventArgs> ExecuteAsync(object parameter)
        {
            var result = default(TEventArgs);
            Executing?.Invoke(CommandStateType.Executing);
            try
            {
                result = await action(CancellationToken.None);
                Executing?.Invoke(CommandStateType.Completed);
            }
            catch (Exception ex)
            {
                Error?.Invoke(ex);
            }
            finally
            {
                Executing?.Invoke(CommandStateType.Finished);
            }
            return result;
        }
    }

    public partial class RelayCommand
    {
        public RelayCommand(Func<CancellationToken, Task> action, Func<object, bool> canExecute)
            : base(async token => { await action(token); return null; }, canExecute)
        {
        }
    }

    public partial class RelayCommand<TEventArgs>
    {
        public RelayCommand(Func<CancellationToken, Task<TEventArgs>> action, Func<object, bool> canExecute)
            : base(action, canExecute)
        {
        }
    }
}
