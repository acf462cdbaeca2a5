using System;
using System.Windows.Input;

namespace Fennetix.Common.MVVM
{
    /// <summary>
    /// Wraps either a parameterless or a parameterized pair of delegates, depending on which
    /// constructor ran.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        #region Fields
        private Action _execute;
        private Action<object> _executeWithParam;
        private Func<bool> _canExecute;
        private Func<object, bool> _canExecuteWithParam;
        #endregion

        /// <summary>
        /// DelegateCommand constructor.
        /// </summary>
        /// <param name="execute">The function to be executed when the command is executed.</param>
        /// <param name="canExecute">The function to be excecuted when the CanExecute method is invoked. The return value determines
        /// wether this command can be executed or not. If this function is not specified, the command will be enabled always.</param>
        public DelegateCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            _executeWithParam = execute;
            _canExecuteWithParam = canExecute;
        }

        /// <summary>
        /// DelegateCommand constructor.
        /// </summary>
        /// <param name="execute">The function to be executed when the command is executed.</param>
        /// <param name="canExecute">The function to be excecuted when the CanExecute method is invoked. The return value determines
        /// wether this command can be executed or not. If this function is not specified, the command will be enabled always.</param>
        public DelegateCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// Executes the canExecute function specified in the constructor and returns the obtained value.
        /// If null, the command is always enabled and this method returns true.
        /// </summary>
        /// <param name="parameter">The parameter supplied to the command, passed to a parameterized canExecute function.</param>
        /// <returns>
        /// The return value of the canExecute function.
        /// </returns>
        public bool CanExecute(object parameter)
        {
            // A parameterless canExecute takes precedence; with none set the command is enabled.
            if (_canExecute != null) {
                return _canExecute();
            }
            return _canExecuteWithParam == null || _canExecuteWithParam(parameter);
        }

        /// <summary>
        /// Executes the execute function.
        /// </summary>
        /// <param name="parameter">The parameter supplied to the command, passed to a parameterized execute function.</param>
        public void Execute(object parameter)
        {
            // Only one of the two delegates is ever set, since each constructor fills only its own
            // pair, so at most one runs.
            _execute?.Invoke();
            _executeWithParam?.Invoke(parameter);
        }

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            // The event is raised with a null sender, so handlers cannot use the sender to tell
            // commands apart.
            CanExecuteChanged?.Invoke(null, EventArgs.Empty);
        }
    }

    public class DelegateCommand<T> : ICommand
    {
        #region Fields
        private Action<T> _execute;
        private Func<T, bool> _canExecute;
        #endregion

        /// <summary>
        /// DelegateCommand constructor.
        /// </summary>
        /// <param name="exec">The function to be executed when the command is executed.</param>
        /// <param name="canExec">The function to be excecuted when the CanExecute method is invoked. The return value determines
        /// wether this command can be executed or not. If this function is null, the command will be enabled always.</param>
        public DelegateCommand(Action<T> exec, Func<T, bool> canExec)
        {
            _execute = exec;
            _canExecute = canExec;
        }

        /// <summary>
        /// Executes the canExecute function specified in the constructor and returns the obtained value.
        /// If null, the command is always enabled and this method returns true.
        /// </summary>
        /// <param name="parameter">The generic parameter supplied to the command.</param>
        /// <returns>
        /// The return value of the canExecute function.
        /// </returns>
        public bool CanExecute(object parameter)
        {
            // The cast throws for a parameter of another type; a null parameter throws when T is a
            // non-nullable value type.
            return _canExecute == null || _canExecute((T)parameter);
        }

        /// <summary>
        /// Executes the execute function.
        /// </summary>
        /// <param name="parameter">The generic parameter suplied to the command.</param>
        public void Execute(object parameter)
        {
            // Same cast rule as CanExecute: a parameter of the wrong type throws before the action
            // runs.
            _execute?.Invoke((T)parameter);
        }

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            // Handlers receive a null sender here as well.
            CanExecuteChanged?.Invoke(null, EventArgs.Empty);
        }
    }
}
