/*
 * An editable combo box with an optional regex-assistant button, into which a shared
 * RegexAssistantDialogService can insert text. Clicking the button, or gaining focus while
 * IsRegexActive is true, registers this box's LocationKey and insert callback with the service.
 * Hiding the box or turning regex off clears that registration. SetReplaceSibling pairs two boxes
 * as search and replace fields: LocationKey then returns their shared secondary key while the
 * sibling is visible, and the insert callback splits two texts between them. Line breaks are
 * stripped from both pasted and inserted text.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using RentaZo.Common;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.CommonControls.Telemetry;
using RentaZo.Utils.Gui;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.CommonControls.RegexAssistant
{
    /// <summary>
    /// Interaction logic for RegexSupportedComboBox.xaml
    /// </summary>
    [NonLocalized]
    public partial class RegexSupportedComboBox : ComboBox
    {
        /// <summary>
        /// Resolved from the container on every access; GetService returns null when the logger is
        /// not registered, and tracking is then skipped.
        /// </summary>
        public static IRentazoTelemetryLogger TelemetryLogger => MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>();

        /// <summary>
        /// Defaults to false, which hides the regex button; each change toggles the template parts
        /// through SetRXButtonEnabled.
        /// </summary>
        public static readonly DependencyProperty IsRegexActiveProperty =
            DependencyProperty.Register(
                nameof(IsRegexActive),
                typeof(bool),
                typeof(RegexSupportedComboBox),
                new PropertyMetadata(false, IsRegexActive_Changed));

        /// <summary>
        /// Read at call time, so it depends on the sibling's visibility at that moment.
        /// </summary>
        public string LocationKey
        {
            get
            {
                return Sibling != null && Sibling.Visibility == Visibility.Visible ? secondaryLocationKey : locationKey;
            }
            set
            {
                locationKey = value;
            }
        }

        private string locationKey;
        private string secondaryLocationKey;

        public RegexSupportedComboBox Sibling { get; private set; }

        public bool IsReplaceField { get; private set; }

        public bool IsRegexActive
        {
            get
            {
                return (bool)GetValue(IsRegexActiveProperty);
            }
            set
            {
                SetValue(IsRegexActiveProperty, value);
            }
        }

        private static void IsRegexActive_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is RegexSupportedComboBox regexSupportedCombobox && e.NewValue is bool isRegexActive)
            {
                regexSupportedCombobox?.SetRXButtonEnabled(isRegexActive);
                if (!isRegexActive)
                {
                    // Passes null rather than this box's key to the service.
                    RegexAssistantDialogService.Instance.ClearInsertLocation(null);
                }
            }
        }

        public event EventHandler RegexButtonClicked;

        public RegexSupportedComboBox()
        {
            InitializeComponent();
            IsTextSearchCaseSensitive = true;

            // Add event handler to run when text is pasted in the combobox
            DataObject.AddPastingHandler(this, OnPaste);

            // Starts the key as empty rather than null.
            LocationKey = string.Empty;

            // LocationKey is evaluated when the box is hidden, so a visible sibling makes this
            // clear the shared secondary key.
            IsVisibleChanged += new DependencyPropertyChangedEventHandler((object sender, DependencyPropertyChangedEventArgs args) =>
            {
                if (!IsVisible)
                {
                    RegexAssistantDialogService.Instance.ClearInsertLocation(LocationKey);
                }
            });
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Template parts exist only after the template is applied, so the current
            // IsRegexActive value is applied again here.
            SetRXButtonEnabled(IsRegexActive);
        }

        /// <summary>
        /// Links both boxes both ways and gives both the same secondary key; only the box passed in
        /// is marked as the replace field.
        /// </summary>
        public void SetReplaceSibling(RegexSupportedComboBox replaceWithComboBox, string secondaryLocationKey)
        {
            this.Sibling = replaceWithComboBox;
            this.Sibling.secondaryLocationKey = secondaryLocationKey;
            this.secondaryLocationKey = secondaryLocationKey;
            replaceWithComboBox.Sibling = this;
            replaceWithComboBox.IsReplaceField = true;
        }

        /// <summary>
        /// The text is inserted by hand and the original paste is cancelled, so that the unmodified
        /// text is not inserted as well. For example, "a\r\nb" arrives as "ab".
        /// </summary>
        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            var pastedText = e.SourceDataObject?.GetData(DataFormats.UnicodeText)?.ToString();
            if (pastedText == null)
            {
                return;
            }

            var textBox = this.Template.FindName("PART_EditableTextBox", this) as TextBox;

            if (textBox == null)
            {
                return;
            }

            // Remove line breaks
            var surpridedText = Regex.Replace(pastedText, @"[\r\n]", string.Empty);
            textBox.SelectedText = surpridedText;

            // Move text cursor end of modified text
            textBox.CaretIndex += surpridedText.Length;

            // Clear the selection and cancel the paste
            textBox.SelectionLength = 0;
            e.CancelCommand();
        }

        /// <summary>
        /// Returns early when templateRoot is not found, as happens before the template is applied.
        /// </summary>
        private void SetRXButtonEnabled(bool enabled)
        {
            ControlTemplate template = Template as ControlTemplate;

            if (!(template.FindName("templateRoot", this) is Grid templateRoot))
            {
                return;
            }

            ColumnDefinition columnBorderDefinition = template.FindName("colBtn", this) as ColumnDefinition;
            Border buttonBorder = template.FindName("borderBtn", this) as Border;
            ToggleButton toggleButton = template.FindName("toggleButton", this) as ToggleButton;

            if (!enabled)
            {
                templateRoot.ColumnDefinitions.Remove(columnBorderDefinition);
                buttonBorder.Visibility = Visibility.Hidden;
                toggleButton.BorderThickness = new Thickness(1);
            }
            else
            {
                // The column is re-added only when exactly two remain, so repeated enabling does
                // not add it twice.
                if (templateRoot.ColumnDefinitions.Count == 2)
                {
                    templateRoot.ColumnDefinitions.Add(columnBorderDefinition);
                }

                buttonBorder.Visibility = Visibility.Visible;
                toggleButton.BorderThickness = new Thickness(1, 1, 0, 1);
            }
         }

        private void OnRegexButtonClick(object sender, EventArgs e)
        {
            RegexButtonClicked?.Invoke(sender, e);

            TelemetryLogger?.TrackEvent(new RegexAssistantDialogOpenedEvent{Location = this.LocationKey});

            RegexAssistantDialogService.Instance.SetInsertLocation(LocationKey, OnRegexAssistantInsertAction);
        }

        /// <summary>
        /// Marshalled onto this control's Dispatcher. Whichever box receives the callback, texts[0]
        /// goes to the search (non-replace) field and texts[1] to the replace field. A null
        /// texts[1] fills only the search field. Without a sibling, only texts[0] is read.
        /// </summary>
        private void OnRegexAssistantInsertAction(string[] texts)
        {
            Bridarix.Utils.InvokeHelper.AsyncInvokeWPF(Dispatcher, () =>
            {
                if (Sibling == null)
                    SetTextIfNotDisabled(texts[0]);
                else
                {
                    if (texts[1] == null)
                    {
                        if (IsReplaceField)
                            Sibling.SetTextIfNotDisabled(texts[0]);
                        else SetTextIfNotDisabled(texts[0]);
                    }
                    else
                    {
                        SetTextIfNotDisabled(Sibling.IsReplaceField ? texts[0] : texts[1]);
                        Sibling.SetTextIfNotDisabled(Sibling.IsReplaceField ? texts[1] : texts[0]);
                    }
                }
            });
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);

            if (IsRegexActive)
            {
                RegexAssistantDialogService.Instance.SetInsertLocation(LocationKey, OnRegexAssistantInsertAction);
            }
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            // Forwards focus to the inner editable text box.
            var element = (TextBox)Template.FindName("PART_EditableTextBox", this);
            element?.Focus();

            if (IsRegexActive)
            {
                RegexAssistantDialogService.Instance.SetInsertLocation(LocationKey, OnRegexAssistantInsertAction);
            }
        }

        /// <summary>
        /// Disabled or hidden boxes ignore inserted text; line breaks are stripped the same way as
        /// in OnPaste.
        /// </summary>
        private void SetTextIfNotDisabled(string text)
        {
            if (IsEnabled && IsVisible)
                Text = Regex.Replace(text, @"[\r\n]", string.Empty);
        }
    }
}
