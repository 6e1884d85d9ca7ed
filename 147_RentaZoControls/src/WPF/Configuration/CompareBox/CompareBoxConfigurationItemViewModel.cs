/*
 * View model for one row of the compare box settings: a change type with its background color,
 * foreground color and text decoration style. Both color setters pass the value through
 * normalizeColor, so the stored strings start with '#'. Values typed in by the user and values
 * picked in a dialog go through the same path. Property changes go through the MvvmLight Set
 * helper, which raises PropertyChanged for bound views. The two commands open a Windows Forms
 * ColorDialog and write the chosen color through the matching property setter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RentaZo.Controls.WPF.Configuration.CompareBox
{
    public class CompareBoxConfigurationItemViewModel
            : ViewModelBase
    {
        private IEnumerable<TextDecorationStyles> availableStyles;
        private string backgroundColor;
        private ChangeTypes changeType;
        private string foregroundColor;
        private TextDecorationStyles textDecorationStyle;

        public CompareBoxConfigurationItemViewModel()
        {
            ChangeBackgroundColorCommand = new RelayCommand(executeChangeBackgroundColorCommand, canChangeBackgroundColorCommandExecute);
            ChangeForegroundColorCommand = new RelayCommand(executeChangeForegroundColorCommand, canChangeForegroundColorCommandExecute);
            // By default only Normal is offered until a caller assigns a different list.
            availableStyles = new List<TextDecorationStyles>() { TextDecorationStyles.Normal };
        }

        public enum ChangeTypes
        {
            Changes = 0,
            Deletion = 1,
            Insertion = 2,
            DifferentCase = 3
        }

        public enum TextDecorationStyles
        {
            Normal = 0,
            Bold = 1,
            Italic = 2,
            Strikethrough = 3,
            Underlined = 4
        }

        public RelayCommand ChangeBackgroundColorCommand { get; private set; }
        public RelayCommand ChangeForegroundColorCommand { get; private set; }

        public IEnumerable<TextDecorationStyles> AvailableStyles
        {
            get
            {
                return availableStyles;
            }
            set
            {
                Set(() => AvailableStyles, ref availableStyles, value);
            }
        }

        public string BackgroundColor
        {
            get
            {
                return backgroundColor;
            }
            set
            {
                // Normalization runs before Set, so change notification compares and stores the
                // normalized string. A null value fails inside normalizeColor before anything is
                // stored.
                Set(() => BackgroundColor, ref backgroundColor, normalizeColor(value));
            }
        }

        public ChangeTypes ChangeType
        {
            get
            {
                return changeType;
            }
            set
            {
                Set(() => ChangeType, ref changeType, value);
            }
        }

        public string ForegroundColor
        {
            get
            {
                return foregroundColor;
            }
            set
            {
                Set(() => ForegroundColor, ref foregroundColor, normalizeColor(value));
            }
        }

        public TextDecorationStyles TextDecorationStyle
        {
            get
            {
                return textDecorationStyle;
            }
            set
            {
                Set(() => TextDecorationStyle, ref textDecorationStyle, value);
            }
        }

        /// <summary>
        /// Always true, so the background color command is never disabled.
        /// </summary>
        private bool canChangeBackgroundColorCommandExecute()
        {
            return true;
        }

        private void executeChangeBackgroundColorCommand()
        {
            using (var dialog = new ColorDialog())
            {
                var result = dialog.ShowDialog();
                // When the dialog is cancelled, the current color is left unchanged.
                if(result == DialogResult.OK)
                {
                    // Assigning through the property, not the field, sends the HTML color string
                    // through normalizeColor and raises change notification.
                    BackgroundColor = ColorTranslator.ToHtml(dialog.Color);
                }

            }
        }

        private bool canChangeForegroundColorCommandExecute()
        {
            return true;
        }

        private void executeChangeForegroundColorCommand()
        {
            using (var dialog = new ColorDialog())
            {
                var result = dialog.ShowDialog();
                if(result == DialogResult.OK)
                {
                    ForegroundColor = ColorTranslator.ToHtml(dialog.Color);
                }
            }
        }

        /// <summary>
        /// Strings that already begin with '#' are returned unchanged. Any other string is looked
        /// up as a known color name. Its 32-bit ARGB value is then written as eight hex digits and
        /// converted to upper case. For example, "Red" gives ARGB -65536, which formats as ffff0000
        /// and is returned as "#FFFF0000".
        /// </summary>
        private string normalizeColor(string colorName)
        {
            if(colorName.StartsWith("#"))
            {
                return colorName;
            }

            var colorInt = Color.FromName(colorName).ToArgb();
            // The x8 format writes a negative int in its two's-complement form, so opaque colors
            // with the alpha bit set still give exactly eight digits.
            return String.Format("#{0:x8}", colorInt).ToUpper();
        }
    }
}
