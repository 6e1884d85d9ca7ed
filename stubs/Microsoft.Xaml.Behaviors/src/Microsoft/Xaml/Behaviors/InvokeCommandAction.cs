// Stand-in for Microsoft.Xaml.Behaviors' InvokeCommandAction: runs Command when the trigger fires,
// passing the event's arguments when PassEventArgsToCommand is set.
using System.Windows;
using System.Windows.Input;

namespace Microsoft.Xaml.Behaviors
{
    public sealed class InvokeCommandAction : TriggerAction
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(InvokeCommandAction));

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }

        public bool PassEventArgsToCommand { get; set; }

        protected override void Invoke(object parameter)
        {
            object commandParameter = PassEventArgsToCommand ? parameter : null;
            if (Command != null && Command.CanExecute(commandParameter))
                Command.Execute(commandParameter);
        }

        protected override Freezable CreateInstanceCore() => new InvokeCommandAction();
    }
}
