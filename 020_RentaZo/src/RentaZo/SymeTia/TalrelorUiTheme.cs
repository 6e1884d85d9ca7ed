// The settings form's look and its controls (in no part; written from the form and its designer code): the theme's
// colours and fonts, a button in a primary or secondary appearance, a bordered panel for an input, and a text input that
// shows whether its value was validated.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.SymeTia
{
    internal static class TalrelorUiTheme
    {
        public static readonly Color FormBackground = Color.White, PrimaryDark = Color.FromArgb(0, 70, 127), MutedText = Color.DimGray,
            Separator = Color.Gainsboro, SuccessGreen = Color.ForestGreen, ErrorRed = Color.Firebrick;

        public static readonly Font BodyFont = new Font("Segoe UI", 9f), HelpFont = new Font("Segoe UI", 8.25f);

        public static void StyleSectionLabel(Label label)
        {
            label.Font = new Font(BodyFont, FontStyle.Bold);
            label.ForeColor = PrimaryDark;
        }

        public static void StyleFieldLabel(Label label)
        {
            label.Font = BodyFont;
            label.ForeColor = Color.Black;
        }

        public static void StylePrimaryButton(Button button) => ApplyPrimaryButtonState(button, button.Enabled);

        public static void StyleSecondaryButton(Button button)
        {
            button.BackColor = FormBackground;
            button.ForeColor = PrimaryDark;
        }

        public static void ApplyPrimaryButtonState(Button button, bool enabled)
        {
            button.Enabled = enabled;
            button.BackColor = enabled ? PrimaryDark : Separator;
            button.ForeColor = enabled ? Color.White : MutedText;
        }

        public static void ApplyValidateButtonState(Button button, bool enabled) => ApplyPrimaryButtonState(button, enabled);
    }

    public enum RoundedButtonAppearance { Primary, Secondary }

    public class RoundedButton : Button
    {
        private RoundedButtonAppearance appearance;
        private string idleText;

        /// <summary>While a check runs: the button shows that it is working (its text followed by an ellipsis).</summary>
        public bool ShowProgress
        {
            get => idleText != null;
            set
            {
                if (value == ShowProgress)
                    return;
                if (value)
                {
                    idleText = Text;
                    Text = idleText + "...";
                }
                else
                {
                    Text = idleText;
                    idleText = null;
                }
            }
        }

        public RoundedButtonAppearance Appearance
        {
            get => appearance;
            set
            {
                appearance = value;
                FlatStyle = FlatStyle.Flat;
                if (value == RoundedButtonAppearance.Primary)
                    TalrelorUiTheme.StylePrimaryButton(this);
                else
                    TalrelorUiTheme.StyleSecondaryButton(this);
            }
        }
    }

    public class BorderedInputPanel : Panel
    {
        public BorderedInputPanel()
        {
            BorderStyle = BorderStyle.FixedSingle;
        }
    }

    public enum ValidationVisualState { Neutral, Success, Error }

    public class ValidatedInputPanel : BorderedInputPanel
    {
        private readonly TextBox input = new TextBox { BorderStyle = BorderStyle.None, Dock = DockStyle.Fill };
        private ValidationVisualState validationState;

        public event EventHandler ValueChanged;

        public ValidatedInputPanel()
        {
            Controls.Add(input);
            input.TextChanged += (s, e) => ValueChanged?.Invoke(this, e);
        }

        public override string Text
        {
            get => input.Text;
            set => input.Text = value;
        }

        public char PasswordChar
        {
            get => input.PasswordChar;
            set => input.PasswordChar = value;
        }

        public ValidationVisualState ValidationState
        {
            get => validationState;
            set
            {
                validationState = value;
                input.BackColor = value == ValidationVisualState.Error ? Color.MistyRose : value == ValidationVisualState.Success ? Color.Honeydew : SystemColors.Window;
            }
        }
    }
}
