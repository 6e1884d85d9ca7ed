/*
 * A WPF dialog that collects a new name and resource options for cloning a local project, then
 * runs the clone. The constructor proposes a unique name, restores the checkbox choices from user
 * settings, and shows a warning only when the connection flag is set. Edits to the name are
 * debounced before validation enables or disables OK. OK checks the name again, saves the checkbox
 * choices, hands the settings to the clone helper and closes with a true result.
 */
#nullable disable
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Project.LogicAndData;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Project.Dialogs;

public partial class CloneLocalProjectForm : Window
{
    /// <summary>
    /// Quiet interval given to the debouncer, so validation runs only after typing pauses this
    /// long.
    /// </summary>
    private const int DEBOUNCER_INTERVAL = 250;

    private readonly string oldProjectLocation;
    private readonly Debouncer<TextBox> debouncer;

    public CloneLocalProjectForm(string oldProjectName, string oldProjectLocation, bool isCCConnected)
    {
        // The debouncer must exist before the name is set later in the constructor, because that
        // assignment raises TextChanged, whose handler calls the debouncer.
        debouncer = new Debouncer<TextBox>(DEBOUNCER_INTERVAL);
        debouncer.Idled += Debouncer_Idled;
        InitializeComponent();
        if (!WPFDesignHelper.IsDesigning())
        {
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }

        SetCheckboxStates();
        tbProjectName.Text = LocalProjectCloneHelper.GetUniqueNameForLocalProjectClone(oldProjectName);
        this.oldProjectLocation = oldProjectLocation;
        SetWarningText(isCCConnected);
    }

    private void SetCheckboxStates()
    {
        cbSameTMTB.IsChecked = UserApplicationData.Instance.CloneLocalProjectUseTMsTBs;
        cbSameCorpora.IsChecked = UserApplicationData.Instance.CloneLocalProjectUseCorpora;
        cbSameLightResources.IsChecked = UserApplicationData.Instance.CloneLocalProjectUseLightResources;
    }

    private void SaveCheckboxStates()
    {
        // Reading IsChecked.Value requires each checkbox to hold true or false, because it throws
        // when IsChecked is null.
        UserApplicationData.Instance.CloneLocalProjectUseTMsTBs = cbSameTMTB.IsChecked.Value;
        UserApplicationData.Instance.CloneLocalProjectUseCorpora = cbSameCorpora.IsChecked.Value;
        UserApplicationData.Instance.CloneLocalProjectUseLightResources = cbSameLightResources.IsChecked.Value;
    }

    private void SetWarningText(bool isCCConnected)
    {
        if (!isCCConnected)
        {
            tbWarning.Visibility = Visibility.Collapsed;
            return;
        }

        // This localized name fills the placeholder in the warning format string.
        var translationCenter = RentaZoResourceManager.Instance.GetString("LocalProject.Clone.ConnectionWarning.CC");

        tbWarning.Visibility = Visibility.Visible;
        tbWarning.Text = string.Format(RentaZoResourceManager.Instance.GetString("LocalProject.Clone.ConnectionWarning"), translationCenter);
    }

    private void Debouncer_Idled(TextBox parameter)
    {
        ValidateTextBox();
    }

    private void ValidateTextBox()
    {
        // Dispatcher.Invoke runs the check on the UI thread, so the debouncer callback and the
        // text handler can both call this method.
        Dispatcher.Invoke(() =>
        {
            var isValid = LocalProjectCloneHelper.ValidateProjectName(tbProjectName.Text);
            if (isValid)
            {
                btnOk.IsEnabled = true;
            }
            else
            {
                btnOk.IsEnabled = false;
            }
        });
    }

    private void ButtonOk_Click(object sender, RoutedEventArgs e)
    {
        // The debounced check may not have run for the latest keystroke, so OK validates the
        // current text again.
        if (!LocalProjectCloneHelper.ValidateProjectName(tbProjectName.Text))
        {
            return;
        }

        // Choices are saved only on a successful OK, and Cancel leaves the stored settings
        // unchanged.
        SaveCheckboxStates();
        var settings = new LocalProjectCloneSettings
        {
            OldProjectDirectory = oldProjectLocation,
            CloneTMsAndTBs = cbSameTMTB.IsChecked.Value,
            CloneCorpora = cbSameCorpora.IsChecked.Value,
            CloneLightResources = cbSameLightResources.IsChecked.Value,
            ProjectName = tbProjectName.Text
        };

        var localProjectCloneHelper = new LocalProjectCloneHelper();
        localProjectCloneHelper.CloneLocalProject(settings);
        // A true DialogResult tells the caller the clone ran, while Cancel closes without setting
        // it.
        DialogResult = true;
        Close();
    }

    private void ButtonCancel_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void ButtonHelp_Click(object sender, RoutedEventArgs e)
    {
        HelpHelper.ShowHelp("clone-local-project.html");
    }

    private void TbProjectName_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Empty text is validated at once rather than after the debounce delay.
        if (tbProjectName.Text == string.Empty)
        {
            ValidateTextBox();
            return;
        }

        // The handler ignores its argument, so null is passed.
        debouncer.OnEvent(null);
    }
}
