/*
 * An ICommand whose availability is a flag set by code; changing IsEnabled raises
 * CanExecuteChanged so bound controls query CanExecute again, and Execute runs the stored action.
 */
using System;
using System.Windows.Input;

namespace RenvaZo.Core.ViewModels
{
    internal class RelayCommand : ICommand
    {
        private readonly Action _handler;
        private bool _isEnabled;

        public RelayCommand(Action handler)
        {
            _handler = handler;
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                // Only a real change raises the event.
                if (value != _isEnabled)
                {
                    _isEnabled = value;
                    if (CanExecuteChanged != null)
                    {
                        CanExecuteChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public bool CanExecute(object parameter)
        {
            return IsEnabled;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// The parameter is ignored, and IsEnabled is not checked here.
        /// </summary>
        public void Execute(object parameter)
        {
            _handler();
        }
    }
}
