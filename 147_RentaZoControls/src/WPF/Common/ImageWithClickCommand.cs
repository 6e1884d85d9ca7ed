/*
 * Image that runs an ICommand on mouse down. Whenever ClickCommand changes, the property callback
 * removes the behavior trigger stored in clickTrigger and attaches a new MouseDown EventTrigger
 * whose InvokeCommandAction carries the new command.
 */
using GalaSoft.MvvmLight.Command;
using Microsoft.Xaml.Behaviors;
using EventToCommand = Microsoft.Xaml.Behaviors.InvokeCommandAction;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RentaZo.Controls.WPF.Common
{
    public class ImageWithClickCommand : Image
    {
        public static readonly DependencyProperty ClickCommandProperty = DependencyProperty.Register("ClickCommand", typeof(ICommand), typeof(ImageWithClickCommand), new PropertyMetadata(null, onClickCommandPropertyChanged));

        /// <summary>
        /// The trigger currently attached to this image, kept so the next ClickCommand change can
        /// remove it before adding its replacement; without that removal each older trigger would
        /// keep running its older command.
        /// </summary>
        private Microsoft.Xaml.Behaviors.EventTrigger clickTrigger;

        public ICommand ClickCommand
        {
            get { return (ICommand)GetValue(ClickCommandProperty); }
            set { SetValue(ClickCommandProperty, value); }
        }

        private static void onClickCommandPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ImageWithClickCommand imageWithClickCommand = d as ImageWithClickCommand;
            if (imageWithClickCommand != null)
            {
                if (imageWithClickCommand.clickTrigger != null)
                {
                    Interaction.GetTriggers(imageWithClickCommand).Remove(imageWithClickCommand.clickTrigger);
                }
                Microsoft.Xaml.Behaviors.EventTrigger trigger = new Microsoft.Xaml.Behaviors.EventTrigger("MouseDown");
                EventToCommand command = new EventToCommand();
                command.Command = imageWithClickCommand.ClickCommand;
                // The MouseDown event args reach the command as its parameter, so the command can
                // read the button or position from them.
                command.PassEventArgsToCommand = true;
                trigger.Actions.Add(command);
                Interaction.GetTriggers(imageWithClickCommand).Add(trigger);
                imageWithClickCommand.clickTrigger = trigger;
            }
        }
    }
}
