/*
 * Wraps an action as a WPF ICommand that is always executable and passes the command parameter to
 * that action; a null action makes Execute do nothing.
 */
using System;
using System.Windows.Input;

namespace Soft_Hub.ViewModels.Commands
{
    class DelegateCommand : ICommand
    {
        private readonly Action<object> command;

        public event EventHandler CanExecuteChanged;

        public DelegateCommand(Action<object> command)
        {
            this.command = command;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            command?.Invoke(parameter);
        }
    }
}
