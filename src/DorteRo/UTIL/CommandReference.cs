/*
 * Wraps another ICommand in a Freezable, so it can sit in a resource dictionary and take its
 * Command from a binding. CanExecute and Execute go to the wrapped command. CanExecuteChanged from
 * whichever command is currently set is raised again with this object as sender. Replacing Command
 * moves that subscription through the property-changed callback.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace DorteRo.UTIL
{
    public class CommandReference : Freezable, ICommand
    {
        public CommandReference()
        {
        }

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command",
            typeof(ICommand), typeof(CommandReference), new PropertyMetadata(new PropertyChangedCallback(OnCommandChanged)));

        public ICommand Command
        {
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }

            set
            {
                SetValue(CommandProperty, value);
            }
        }

        /// <summary>
        /// Returns false while no command is set, so controls bound to it stay disabled.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return Command != null && Command.CanExecute(parameter);
        }

        public void Execute(object parameter)
        {
            Command.Execute(parameter);
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Moves the forwarding of CanExecuteChanged from the previous command to the new one.
        /// </summary>
        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var commandReference = d as CommandReference;
            var oldCommand = e.OldValue as ICommand;
            var newCommand = e.NewValue as ICommand;

            // The old handler is removed first, so a replaced command no longer raises events
            // through this wrapper.
            if (oldCommand != null)
            {
                oldCommand.CanExecuteChanged -= commandReference.OnInnerCanExecuteChanged;
            }

            if (newCommand != null)
            {
                newCommand.CanExecuteChanged += commandReference.OnInnerCanExecuteChanged;
            }
        }

        private void OnInnerCanExecuteChanged(object sender, EventArgs e)
        {
            var handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Freezable needs this factory to create new instances when it clones the object.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new CommandReference();
        }
    }
}
