using System;
using System.Windows.Input;

namespace RALROVO.PIDLinker.BaseCore.ViewModels
{
    /// <summary>
    /// A command that hands its parameter to the given action; it can always execute.
    /// </summary>
    internal class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;

        public RelayCommand(Action<object> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute(parameter);
    }
}
