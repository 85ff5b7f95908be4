using System;

namespace Gravity.DataBinding
{
    /// <summary>
    /// A parameterless action a view binds to, for example a button.
    /// </summary>
    public interface ICommand
    {
        bool CanExecute();
        void Execute();
    }

    /// <summary>
    /// Forwards to delegates; without canExecute the command can always execute.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public RelayCommand(Action execute) : this(execute, null)
        {
        }

        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute()
        {
            return canExecute == null || canExecute();
        }

        public void Execute()
        {
            execute();
        }
    }
}
