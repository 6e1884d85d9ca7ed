using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RentaZo.Controls.WPF.Common.Status
{
    /// <summary>
    /// (In no part of the first commit; written from its caller, 160's LanguageTerminalConfigurationControl.) How one
    /// state of the status bar looks: its message, text colour ("#AARRGGBB"), an icon key (shown as a text mark) and
    /// whether a busy bar runs.
    /// </summary>
    public class Configuration
    {
        public string Message { get; set; }
        public string ColorCode { get; set; }
        public string IconKey { get; set; }
        public bool IsBusy { get; set; }
    }

    /// <summary>
    /// The look of each state the status bar shows; a state with no configuration shows nothing.
    /// </summary>
    public class ConfigurationBundle
    {
        public Configuration InProgress { get; set; }
        public Configuration Succeeded { get; set; }
        public Configuration Failed { get; set; }

        public Configuration For(Statuses status)
        {
            switch (status)
            {
                case Statuses.InProgress: return InProgress;
                case Statuses.Succeeded: return Succeeded;
                case Statuses.Failed: return Failed;
                default: return null;
            }
        }
    }

    /// <summary>
    /// A one-line WPF status bar: shows the configured message of the current state, with a running busy bar while
    /// that state is busy.
    /// </summary>
    public class StatusBar : UserControl
    {
        private readonly TextBlock icon = new TextBlock { Margin = new Thickness(0, 0, 4, 0), FontWeight = FontWeights.Bold, VerticalAlignment = VerticalAlignment.Center };
        private readonly TextBlock message = new TextBlock { VerticalAlignment = VerticalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis };
        private readonly ProgressBar busy = new ProgressBar { Width = 60, Height = 10, Margin = new Thickness(0, 0, 4, 0), IsIndeterminate = true, VerticalAlignment = VerticalAlignment.Center };
        private ConfigurationBundle configurations;
        private Statuses current;

        public StatusBar()
        {
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(busy);
            panel.Children.Add(icon);
            panel.Children.Add(message);
            Content = panel;
            show();
        }

        public ConfigurationBundle Configurations
        {
            get { return configurations; }
            set { configurations = value; show(); }
        }

        public Statuses Current
        {
            get { return current; }
            set { current = value; show(); }
        }

        private void show()
        {
            Configuration config = configurations?.For(current);
            message.Text = config?.Message ?? "";
            icon.Text = config?.IconKey == null ? "" : "!";
            Brush brush = Brushes.Black;
            if (!string.IsNullOrEmpty(config?.ColorCode))
                brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(config.ColorCode));
            message.Foreground = icon.Foreground = brush;
            busy.Visibility = config != null && config.IsBusy ? Visibility.Visible : Visibility.Collapsed;
            Visibility = config == null ? Visibility.Hidden : Visibility.Visible;
        }
    }
}
