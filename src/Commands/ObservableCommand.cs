/*
 * Base for WPF commands that can raise CanExecuteChanged from any thread. The event is sent back
 * through the synchronization context captured at construction. Subclasses supply ExecuteCommand
 * and may override CanExecute, which returns true by default. Execute calls ExecuteCommand without
 * checking CanExecute first.
 */
using System;
using System.Threading;
using System.Windows.Input;

namespace WLAN_Access_Point.Commands
{
    public abstract class ObservableCommand : ICommand
    {
        private readonly SynchronizationContext context;

        public event EventHandler CanExecuteChanged;

        protected ObservableCommand(SynchronizationContext context)
        {
            // null takes the creating thread's context, so WPF gets CanExecuteChanged on its own thread.
            this.context = context ?? SynchronizationContext.Current;
        }

        public virtual bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            ExecuteCommand(parameter);
        }

        protected abstract void ExecuteCommand(object parameter);

        public void RaiseCanExecuteChanged()
        {
            // The event is raised directly when there is no context or the caller already runs on
            // it; otherwise it is posted, so it fires later on the context's thread.
            if (context is null || context == SynchronizationContext.Current)
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            else
                context.Post(state => CanExecuteChanged?.Invoke(this, EventArgs.Empty), null);
        }
    }
}
