// Stand-in for ModernWpfUI's ContentDialog (not served by any registry): a content control with a
// title, a primary and a close button (template in Themes/Generic.xaml). ShowAsync completes when
// a button or Hide closes the dialog; a dialog that no window holds is shown in a window of its own.
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace ModernWpf.Controls
{
    public class ContentDialog : ContentControl
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(object), typeof(ContentDialog));
        public static readonly DependencyProperty PrimaryButtonTextProperty =
            DependencyProperty.Register(nameof(PrimaryButtonText), typeof(string), typeof(ContentDialog), new PropertyMetadata(string.Empty, OnButtonTextChanged));
        public static readonly DependencyProperty CloseButtonTextProperty =
            DependencyProperty.Register(nameof(CloseButtonText), typeof(string), typeof(ContentDialog), new PropertyMetadata(string.Empty, OnButtonTextChanged));
        public static readonly DependencyProperty IsPrimaryButtonEnabledProperty =
            DependencyProperty.Register(nameof(IsPrimaryButtonEnabled), typeof(bool), typeof(ContentDialog), new PropertyMetadata(true));

        private Button primaryButton, closeButton;
        private TaskCompletionSource<ContentDialogResult> pending;
        private Window hostWindow;

        static ContentDialog()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ContentDialog), new FrameworkPropertyMetadata(typeof(ContentDialog)));
        }

        public object Title { get => GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public string PrimaryButtonText { get => (string)GetValue(PrimaryButtonTextProperty); set => SetValue(PrimaryButtonTextProperty, value); }
        public string CloseButtonText { get => (string)GetValue(CloseButtonTextProperty); set => SetValue(CloseButtonTextProperty, value); }
        public bool IsPrimaryButtonEnabled { get => (bool)GetValue(IsPrimaryButtonEnabledProperty); set => SetValue(IsPrimaryButtonEnabledProperty, value); }
        public ContentDialogButton DefaultButton { get; set; }
        public bool FullSizeDesired { get; set; }

        public event TypedEventHandler<ContentDialog, ContentDialogButtonClickEventArgs> PrimaryButtonClick;
        public event TypedEventHandler<ContentDialog, ContentDialogButtonClickEventArgs> CloseButtonClick;
        public event TypedEventHandler<ContentDialog, ContentDialogClosingEventArgs> Closing;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (primaryButton != null) primaryButton.Click -= PrimaryButton_Click;
            if (closeButton != null) closeButton.Click -= CloseButton_Click;
            primaryButton = GetTemplateChild("PrimaryButton") as Button;
            closeButton = GetTemplateChild("CloseButton") as Button;
            if (primaryButton != null) primaryButton.Click += PrimaryButton_Click;
            if (closeButton != null) closeButton.Click += CloseButton_Click;
            UpdateButtons();
        }

        public Task<ContentDialogResult> ShowAsync() => ShowAsync(ContentDialogPlacement.Popup);

        public Task<ContentDialogResult> ShowAsync(ContentDialogPlacement placement)
        {
            if (pending != null)
                return pending.Task;
            pending = new TaskCompletionSource<ContentDialogResult>();
            Visibility = Visibility.Visible;
            if (Parent == null)
            {
                Window owner = Application.Current?.MainWindow;
                hostWindow = new Window
                {
                    Content = this,
                    Title = Title as string ?? string.Empty,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = owner != null && owner.IsVisible ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen,
                    Owner = owner != null && owner.IsVisible ? owner : null
                };
                hostWindow.Closed += (s, e) => Finish(ContentDialogResult.None);
                hostWindow.Show();
            }
            ApplyTemplate();
            UpdateButtons();
            return pending.Task;
        }

        public void Hide() => Finish(ContentDialogResult.None);

        private void PrimaryButton_Click(object sender, RoutedEventArgs e)
        {
            var args = new ContentDialogButtonClickEventArgs();
            PrimaryButtonClick?.Invoke(this, args);
            if (!args.Cancel)
                Finish(ContentDialogResult.Primary);
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            var args = new ContentDialogButtonClickEventArgs();
            CloseButtonClick?.Invoke(this, args);
            if (!args.Cancel)
                Finish(ContentDialogResult.None);
        }

        private void Finish(ContentDialogResult result)
        {
            var showing = pending;
            if (showing == null)
                return;
            pending = null;
            Closing?.Invoke(this, new ContentDialogClosingEventArgs());
            if (hostWindow != null)
            {
                Window window = hostWindow;
                hostWindow = null;
                window.Content = null;
                window.Close();
            }
            showing.TrySetResult(result);
        }

        private static void OnButtonTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((ContentDialog)d).UpdateButtons();

        private void UpdateButtons()
        {
            if (primaryButton != null)
            {
                primaryButton.Visibility = string.IsNullOrEmpty(PrimaryButtonText) ? Visibility.Collapsed : Visibility.Visible;
                primaryButton.IsDefault = DefaultButton == ContentDialogButton.Primary;
            }
            if (closeButton != null)
            {
                closeButton.Visibility = string.IsNullOrEmpty(CloseButtonText) ? Visibility.Collapsed : Visibility.Visible;
                closeButton.IsDefault = DefaultButton == ContentDialogButton.Close;
                closeButton.IsCancel = true;
            }
        }
    }
}
