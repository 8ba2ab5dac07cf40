/*
 * Holds WPF helpers: a value converter that turns a bool into a red or transparent brush, and
 * RelayCommand, an ICommand that forwards to delegates given at construction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Input;
namespace SnsPro.Utils {
    class OverTenToColorConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // value must be a boxed bool; null or any other type throws on the cast. A new brush
            // is created on every call.
            bool b = (bool)value;
            if (b == true)
                return new SolidColorBrush(Colors.Red);
            else
                return new SolidColorBrush(Colors.Transparent);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // The converter is one-way, so a binding that writes back would throw here.
            throw new NotSupportedException();
        }
    }

    public class RelayCommand : ICommand {
        readonly Action<object> _execute;
        readonly Predicate<object> _canExecute;
        public RelayCommand( Action<object> execute ) : this( execute, null ) {
        }
        public RelayCommand( Action<object> execute, Predicate<object> canExecute ) {
            if( execute == null)
                throw new ArgumentNullException( "execute" );
            _execute = execute;
            _canExecute = canExecute;
        }
        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute( object parameters ) {
            // With no predicate, the command is always executable.
            return _canExecute == null ? true : _canExecute( parameters );
        }
        /// <summary>
        /// Handlers are attached to CommandManager.RequerySuggested, so WPF's own requery raises
        /// CanExecuteChanged; this class never raises it itself.
        /// </summary>
        public event EventHandler CanExecuteChanged {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
        public void Execute( object parameters ) {
            _execute( parameters );
        }
    }
}
