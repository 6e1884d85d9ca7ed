/*
 * A navigation pane list item that is its own binding source and runs its SelectedCommand whenever
 * the list selects it; its image, title and command are dependency properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GalaSoft.MvvmLight.Command;

namespace RentaZo.ClientBackup.Wizard;

/// <summary>
/// Interaction logic for NavPaneItemControl.xaml
/// </summary>
internal partial class NavPaneItemControl : ListViewItem
{
    public NavPaneItemControl()
    {
        InitializeComponent();
        // Lets the control's XAML bind straight to its own Image, Title and SelectedCommand.
        DataContext = this;
    }

    protected override void OnSelected(RoutedEventArgs e)
    {
        base.OnSelected(e);
        // Runs after the base handling with a null parameter; with no command set, selection does
        // nothing else.
        SelectedCommand?.Execute(null);
    }
    
    /// <summary>
    /// All three properties default to null.
    /// </summary>
    public static readonly DependencyProperty ImageProperty =
        DependencyProperty.Register(nameof(Image), typeof(ImageSource),
            typeof(NavPaneItemControl), new FrameworkPropertyMetadata(null));
    
    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register(nameof(Title), typeof(string),
            typeof(NavPaneItemControl), new FrameworkPropertyMetadata(null));

    public static readonly DependencyProperty SelectedCommandProperty =
        DependencyProperty.Register(nameof(SelectedCommand), typeof(RelayCommand),
            typeof(NavPaneItemControl), new FrameworkPropertyMetadata(null));


    public ImageSource Image {
        get => (ImageSource)GetValue(ImageProperty);
        set => SetValue(ImageProperty, value);
    }
    
    public string Title {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }
        
    public RelayCommand SelectedCommand {
        get => (RelayCommand)GetValue(SelectedCommandProperty);
        set => SetValue(SelectedCommandProperty, value);
    }
}
