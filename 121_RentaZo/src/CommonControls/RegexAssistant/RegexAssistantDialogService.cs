using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Interop;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.CommonControls.Telemetry;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.CommonControls.RegexAssistant
{
  public class RegexAssistantDialogService
  {
    public static RegexAssistantDialogService Instance { get; } = new RegexAssistantDialogService();

    /// <summary>
    /// At most one dialog exists across all windows, paired with the form that owns it. Null when
    /// none is open.
    /// </summary>
    private (IParentForm ParentForm, RegexAssistantDialog Dialog)? openDialog;

    // The parent form is not stored here; the latest thread parent form is always used instead.
    private RegexAssistantDialogService()
    {
    }

    /// <summary>
    /// Shows the Regex Assistant if it's not currently open and sets the owner of the dialog
    /// to the current thread's parent form.
    /// </summary>
    /// <example>
    /// Sample code
    /// <code>
    /// RegexAssistantDialogService.Instance.ShowWithOwner("ab+c", "$1");
    /// </code>
    /// </example>
    /// <param name="regexText">Regex text that will be added to the Regex Assistant's regex input field</param>
    /// <param name="replacementText">Replacement text that will be added to the Regex Assistant's replace input field</param>
    public void ShowWithOwner(string regexText = null, string replacementText = null)
    {
      IRentazoTelemetryLogger telemetryLogger = MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();
      telemetryLogger?.TrackEvent(new RegexAssistantButtonEvent());

      var threadParentFormHelper = GetThreadParentFormHelper();
      IParentForm threadParentForm = threadParentFormHelper.ThreadParentForm;
      RegexAssistantDialog dialog = null;

      RegexAssistantDialogViewModel viewModel = null;
      if (openDialog.HasValue)
      {
        dialog = openDialog.Value.Dialog;
        // The old view model is cloned so a replacement dialog keeps the text already entered.
        // Configuration only fills empty fields, so existing text wins over new arguments.
        viewModel = dialog.ViewModel.Clone();

        // If there's already an open Regex Assistant window for this RentaZo window
        if (openDialog.Value.ParentForm.ID == threadParentForm.ID)
        {
          ConfigureRegexAssistantViewModel(dialog.ViewModel, regexText, replacementText);

          // If focusing or activating fails, execution falls through and the dialog is recreated.
          if (dialog.Focus() && dialog.Activate())
          {
            return;
          }
        }

        RegexAssistantDialog dialogToClose = dialog;
        // The close is posted to the old owner's thread and runs later, so the entry is cleared
        // here rather than left to the Closed handler.
        openDialog.Value.ParentForm.AsyncInvoke((Action)(() => dialogToClose.Close()));
        openDialog = null;
      }

      viewModel ??= new RegexAssistantDialogViewModel();
      ConfigureRegexAssistantViewModel(viewModel, regexText, replacementText);
      dialog = new RegexAssistantDialog(viewModel);

      var wih = new WindowInteropHelper(dialog);
      // The owner is a Windows Forms window, so it is attached by handle through
      // WindowInteropHelper rather than through the WPF Owner property.
      wih.Owner = ((System.Windows.Forms.IWin32Window)threadParentForm).Handle;
      dialog.Closed += OnRegexAssistantDialogClosed;
      threadParentForm.Closed += ParentForm_Closed;
      dialog.Show();
      openDialog = (threadParentForm, dialog);
    }

    /// <summary>
    /// Makes sure the Regex Assistant's input fields are filled out with valid values
    /// depending on the function's arguments and their enable state.
    /// </summary>
    /// <param name="viewModel">The ViewModel to be configured</param>
    /// <param name="regexText">Regex text configuration value</param>
    /// <param name="replacementText">Replacement/Substitution text configuration value</param>
    private void ConfigureRegexAssistantViewModel(
      RegexAssistantDialogViewModel viewModel,
      string regexText,
      string replacementText = null
    )
    {
      // If it's an empty string, set it to the new value.
      if (string.IsNullOrEmpty(viewModel.RegexText))
      {
        // regexText may be null, which leaves RegexText null.
        viewModel.RegexText = regexText;
      }

      // If it's an empty string, set it to the new value.
      if (string.IsNullOrEmpty(viewModel.ReplacementText))
      {
        // ReplacementText is never set to null.
        viewModel.ReplacementText = replacementText ?? string.Empty;
      }

      // Sets ShowReplaceFields to true if argument is valid
      viewModel.ShowReplaceFields |= replacementText != null;
    }

    private void ParentForm_Closed(Guid id)
    {
      IThreadParentFormHelper threadParentFormHelper = GetThreadParentFormHelper();
      IAppMainForm mainForm = threadParentFormHelper.AppMainForm;

      // This only reacts when the closing form owns the dialog and is not the main form. A dialog
      // owned by the main form is simply left to close.
      if (openDialog?.ParentForm.ID == threadParentFormHelper.ThreadParentForm.ID
      && openDialog?.ParentForm.ID != mainForm?.ID)
      {
        mainForm?.SyncInvoke(
          (Action)(
            () =>
            {
              // This runs on the main form's thread, so the dialog is reopened under the main form
              // with its text carried over by the clone.
              this.ShowWithOwner();
            }
          )
        );
      }
    }
    private void OnRegexAssistantDialogClosed(object sender, EventArgs e)
    {
      if (sender is not RegexAssistantDialog dialog)
      {
        return;
      }

      IThreadParentFormHelper threadParentFormHelper = GetThreadParentFormHelper();
      IParentForm currentParentForm = threadParentFormHelper.ThreadParentForm;

      // The entry is cleared only when it holds this dialog and its owner matches this thread's
      // parent form. The handler is detached either way only inside this branch.
      if (openDialog?.Dialog == dialog && openDialog?.ParentForm.ID == currentParentForm.ID)
      {
        openDialog = null;
        dialog.Closed -= OnRegexAssistantDialogClosed;
      }
    }

    private static IThreadParentFormHelper GetThreadParentFormHelper()
    {
      // The helper is resolved on each call because its thread parent depends on the calling
      // thread.
      return DependencyCollector.GetDependency<IThreadParentFormHelper>("ThreadParentFormHelper");
    }

    /// <param name="location">Location's name</param>
    /// <param name="insertAction">
    ///     Function to call in the <c>Insert()</c> Command to insert the selected values
    /// </param>
    public void SetInsertLocation(string location, Action<string[]> insertAction, Action activatedAction = null)
    {
      RegexAssistantDialog dialog = openDialog?.Dialog;
      // With no open dialog the call does nothing.
      if (dialog == null) return;

      dialog.ViewModel?.SetInsertLocation(location, insertAction, activatedAction);
    }

    /// <summary>
    ///   Clears the insert location of the currently active Regex Assistant dialog.
    ///   Query Macros MainForm should clear the inserted location to remove any references the
    ///   form's Variable popup menu and thereby stop using it.
    /// </summary>
    /// <param name="locationName">Optional name to clear only if it's the same as the current location</param>
    /// <example>
    ///     This command clears the insert file name location to prepare for the other form.
    ///     <code>
    ///     RegexAssistantDialogService.Instance.ClearInsertLocation("filename");
    ///     </code>
    /// </example>
    public void ClearInsertLocation(string locationName = null)
    {
      RegexAssistantDialog dialog = openDialog?.Dialog;
      if (dialog == null) return;

      dialog.ViewModel?.ClearInsertLocation(locationName);
    }

  }
}
