/*
 * Wraps parameterless or typed delegates as an ObservableCommand, passing null to the base
 * constructor. The non-generic form ignores the command parameter. The generic form only runs its
 * delegates when the parameter is a T.
 */
using System;

namespace WLAN_Access_Point.Commands
{
    public class RelayCommand : ObservableCommand
    {
        private Action methodToExecute;
        private Func<bool> canExecuteFunc;

        public RelayCommand(Action methodToExecute, Func<bool> canExecuteFunction) : base(null)
        {
            this.methodToExecute = methodToExecute;
            canExecuteFunc = canExecuteFunction;
        }

        public override bool CanExecute(object parameter)
        {
            // A null predicate means the command can always execute.
            return canExecuteFunc is null ? true : canExecuteFunc();
        }

        protected override void ExecuteCommand(object parameter)
        {
            methodToExecute();
        }
    }

    public class RelayCommand<T> : ObservableCommand
    {
        private Action<T> methodToExecute;
        private Func<T, bool> canExecuteFunc;

        public RelayCommand(Action<T> methodToExecute, Func<T, bool> canExecuteFunction) : base(null)
        {
            this.methodToExecute = methodToExecute;
            canExecuteFunc = canExecuteFunction;
        }

        public RelayCommand(Action<T> methodToExecute) : this(methodToExecute, null) { }

        public override bool CanExecute(object parameter)
        {
            // A parameter that is not a T, including null, makes the command unavailable before
            // the predicate is consulted.
            if (!(parameter is T))
                return false;

            return canExecuteFunc is null ? true : canExecuteFunc((T)parameter);
        }

        protected override void ExecuteCommand(object parameter)
        {
            // A parameter of the wrong type is ignored without error.
            if (parameter is T)
                methodToExecute((T)parameter);
        }
    }
}
