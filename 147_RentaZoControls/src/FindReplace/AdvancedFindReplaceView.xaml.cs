/*
 * Code-behind that connects the advanced find and replace view's fields to the regex assistant
 * dialog service. On load it makes the editable text parts of the combo boxes wrapping, multi-line
 * inputs and takes over the regex assistant button's command. Focus handlers register the view as
 * the assistant's insert target under one location key. The assistant's callback writes the chosen
 * patterns back through the dispatcher. Hiding the find field removes the registration, and the
 * button click runs the stored command, logs telemetry and registers again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bridarix.Utils;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.CommonControls.RegexAssistant;
using RentaZo.CommonControls.Telemetry;
using RentaZo.Controls.WPF.Common;
using RentaZo.Utils.Gui;
using Microsoft.Extensions.DependencyInjection;
using ExtensionMethods = RentaZo.Controls.WPF.Common.ExtensionMethods;

namespace RentaZo.Controls.FindReplace
{
    /// <summary>
    /// Interaction logic for AdvancedFindReplaceView.xaml
    /// </summary>
    public partial class AdvancedFindReplaceView
    {
        /// <summary>
        /// Holds the button's own command after load; it is null until the Loaded handler has run,
        /// so an earlier click executes nothing.
        /// </summary>
        public ICommand regexAssistantCommand;
        /// <summary>
        /// The same key is used to register, clear and log, which ties all three to one assistant
        /// location.
        /// </summary>
        private const String locationKey = "RegexSupportedField.AdvancedFindReplace.FindReplace";

        /// <summary>
        /// Resolved from the container on every access; GetService yields null when no logger is
        /// registered, which the null-conditional call in the click handler tolerates.
        /// </summary>
        public static IRentazoTelemetryLogger TelemetryLogger => MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

        public AdvancedFindReplaceView()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            Loaded += (sender, e) =>
            {
                var replaceTextBox = cmbReplaceWith.Template.FindName("PART_EditableTextBox", cmbReplaceWith) as TextBox;
                InitEditableTextBox(replaceTextBox);

                var findTextBox = cmbReplaceWith.Template.FindName("PART_EditableTextBox", cmbFindWhat) as TextBox;
                InitEditableTextBox(findTextBox);

                // The command is moved off the button so the button no longer executes it itself;
                // BtnRegexAssistant_Click runs it instead, before logging and registering.
                regexAssistantCommand = btnRegexAssistant.Command;
                btnRegexAssistant.Command = null;
            };
        }

        /// <summary>
        /// Returns on null, which covers a template with no part of that name; the IME preference
        /// copies the current input method's state and conversion mode.
        /// </summary>
        void InitEditableTextBox(TextBox textBox)
        {
            if (textBox == null)
                return;
                
            InputMethod.SetPreferredImeState(textBox, InputMethod.Current.ImeState);
            InputMethod.SetPreferredImeConversionMode(textBox, InputMethod.Current.ImeConversionMode);
            textBox.TextWrapping = TextWrapping.Wrap;
            textBox.AcceptsReturn = true;
        }

        public void SetFocusOnFindBox(object sender, RoutedEventArgs e)
        {
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Last));
            cmbFindWhat.Focus();
        }

        void TxtFindWhat_GotFocus(object sender, RoutedEventArgs e)
        {
            SetInsertLocation();
            TextBoxSelectAll(sender, e);
        }

        void TxtFindWhat_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            SetInsertLocation();
        }

        void CmbReplaceWith_GotFocus(object sender, RoutedEventArgs e)
        {
            SetInsertLocationIfRegexIsActive();
        }

        void CmbReplaceWith_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            SetInsertLocationIfRegexIsActive();
        }

        /// <summary>
        /// When the replace field is not in that mode, no call is made and any existing
        /// registration is left unchanged.
        /// </summary>
        void SetInsertLocationIfRegexIsActive()
        {
            //Regex is on, if the font family of the textbox is Consolas
            if (cmbReplaceWith.FontFamily.Source == "Consolas")
            {
                SetInsertLocation();
            }
        }

        void SetInsertLocation()
        {
            RegexAssistantDialogService.Instance.SetInsertLocation(locationKey, OnRegexAssistantInsertAction, null);
        }

        /// <summary>
        /// Expects at least two texts: the first always replaces the find text, the second only
        /// when it is not null. The update is queued on the view's dispatcher, so the controls are
        /// changed on its thread whatever thread calls back.
        /// </summary>
        void OnRegexAssistantInsertAction(String[] texts)
        {
            Bridarix.Utils.InvokeHelper.AsyncInvokeWPF(Dispatcher, () =>
            {
                txtFindWhat.Text = texts[0];

                if (texts[1] != null)
                {
                    cmbReplaceWith.Text = texts[1];
                }
            });
        }

        /// <summary>
        /// Clearing on hide drops the registration, so the assistant has no target here while the
        /// view is not shown.
        /// </summary>
        void TxtFindWhat_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Closed or hidden.
            if (!txtFindWhat.IsVisible)
            {
                RegexAssistantDialogService.Instance.ClearInsertLocation(locationKey);
            }
        }

        /// <summary>
        /// Registration follows the command, so the view is registered even when neither field has
        /// had focus.
        /// </summary>
        void BtnRegexAssistant_Click(object sender, RoutedEventArgs e)
        {
            regexAssistantCommand?.Execute(null);
            TelemetryLogger?.TrackEvent(new RegexAssistantDialogOpenedEvent()
            {
                Location = locationKey
            });

            SetInsertLocation();
        }
    }
}
