using System;
using System.Windows.Input;

namespace mvvm
{
    /// <summary>
    /// Runs an action with the command parameter. It can execute while the flag given to the
    /// constructor or to SetCanExecute is true.
    /// </summary>
    public class Command : ICommand
    {
        private readonly Action<object> execute;
        private bool canExecute;

        public event EventHandler CanExecuteChanged;

        public Command(Action<object> execute, bool canExecute = true)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return canExecute;
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }

        public void SetCanExecute(bool value)
        {
            canExecute = value;
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
