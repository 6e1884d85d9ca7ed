/*
 * Turns key presses into a keyboard shortcut instead of typed text. Each key press replaces the
 * held hotkey and modifiers. Redraw then checks the pair against rule lists built at construction,
 * clears the key when the combination is refused, and writes the result as text. A valid result is
 * pushed into the ShortcutViewModel in DataContext, stored in the ShortcutKey dependency property
 * and raised through ShortcutChanged. Backspace or Delete clears the shortcut, and Escape restores
 * DefaultShortcutKey.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.LightResources.KeyboardShortcuts;

namespace RentaZo.Controls.WPF.KeyboardShortcuts
{
    /// <summary>
    /// Interaction logic for ShortcutEditorTextBox.xaml
    /// </summary>
    public partial class ShortcutEditorTextBox : TextBox
    {

        public delegate void ShortcutChangedEventHandler(RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutKey shortcut);
        public event ShortcutChangedEventHandler ShortcutChanged;

        public static readonly DependencyProperty ShortcutKeyProperty = DependencyProperty.Register("ShortcutKey", typeof(RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutKey), typeof(ShortcutEditorTextBox));
        /// <summary>
        /// The default is a ShortcutKey of Keys.None, which Escape restores when no other default
        /// is set.
        /// </summary>
        public static readonly DependencyProperty DefaultShortcutKeyProperty = DependencyProperty.Register("DefaultShortcutKey", typeof(RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutKey), typeof(ShortcutEditorTextBox), new UIPropertyMetadata(new RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutKey(RentaZo.Common.LightResources.KeyboardShortcuts.Keys.None)));
        public static readonly DependencyProperty IsReturnEnabledProperty = DependencyProperty.Register("IsReturnEnabled", typeof(bool), typeof(ShortcutEditorTextBox));

        /// <summary>
        /// Working copy of the shortcut being edited. It can differ from ShortcutKey until
        /// updateDisplayedText writes a valid combination back.
        /// </summary>
        private Key _hotkey;
        private ModifierKeys _modifiers;
        /// <summary>
        /// False after validation refused the last combination; updateDisplayedText then shows the
        /// invalid text and does not publish the shortcut.
        /// </summary>
        private bool keysAreValid = true;
        
        public ShortcutEditorTextBox()
        {
            this.InitializeComponent();
            this.ContextMenu = null;
            this.PreviewKeyDown += new KeyEventHandler(ShortcutKeyControl_PreviewKeyDown);
            this.KeyUp += new KeyEventHandler(ShortcutKeyControl_KeyUp);
            this.KeyDown += new KeyEventHandler(ShortcutKeyControl_KeyDown);
            needNonShiftModifier = new ArrayList();
            needNonAltGrModifier = new ArrayList();
           
            PopulateModifierLists();
        }

        public RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutKey ShortcutKey
        {
            get
            {
                return (RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutKey)GetValue(ShortcutKeyProperty);
            }
            set
            {
                // The setter also loads the new value into the working key and modifiers, so later
                // validation starts from it.
                _hotkey=value.Key.ToWPFKey();
                _modifiers=value.Modifiers.ToWpfModifers();
                SetValue(ShortcutKeyProperty, value);
            }
        }

        public RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutKey DefaultShortcutKey
        {
            get
            {
                return (RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutKey)GetValue(DefaultShortcutKeyProperty);
            }
            set
            {
                SetValue(DefaultShortcutKeyProperty, value);
            }
        }

        public bool IsReturnEnabled
        {
            get
            {
                return (bool)GetValue(IsReturnEnabledProperty);
            }
            set
            {
                SetValue(IsReturnEnabledProperty, value);
            }
        }

        /// <summary>
        /// Keys in the first list are refused with no modifier or with Shift alone; the second list
        /// holds the digit keys that are refused with Ctrl+Alt.
        /// </summary>
        private ArrayList needNonShiftModifier;
        private ArrayList needNonAltGrModifier;

        private void PopulateModifierLists()
        {
            // populate the arrays for modifier checking
            // every ascii keycode must get these two max modifiers to prevent the 
            // mouse menu-cuts from getting in the keyboardshortcuts

            //ascii keycodes
            for (Key key = Key.D0; key <= Key.Z; ++key)
                this.needNonShiftModifier.Add((int)key);

            // special keys
            for (Key key = Key.NumPad0; key <= Key.NumPad9; ++key)
                this.needNonShiftModifier.Add((int)key);
            
            
            for (Key key = Key.Oem1; key <= Key.Oem102; ++key)
                this.needNonShiftModifier.Add((int)key);

            // Space to Home in the WPF Key enum covers Space, PageUp, PageDown, End and Home.
            for (Key key = Key.Space; key <= Key.Home; ++key)
                this.needNonShiftModifier.Add((int)key);

            this.needNonShiftModifier.Add((int)Key.Insert);
            this.needNonShiftModifier.Add((int)Key.Help);
            this.needNonShiftModifier.Add((int)Key.Multiply);
            this.needNonShiftModifier.Add((int)Key.Add);
            this.needNonShiftModifier.Add((int)Key.Subtract);
            this.needNonShiftModifier.Add((int)Key.Divide);
            this.needNonShiftModifier.Add((int)Key.Decimal);
            this.needNonShiftModifier.Add((int)Key.Escape);
            this.needNonShiftModifier.Add((int)Key.NumLock);
            this.needNonShiftModifier.Add((int)Key.Scroll);
            this.needNonShiftModifier.Add((int)Key.Pause);

            for (Key key = Key.D0; key <= Key.D9; ++key)
                this.needNonAltGrModifier.Add((int)key);

        }

        /// <summary>
        /// Clears both the key and the modifiers. Redraw then sees Key.None, leaves the pair valid
        /// and publishes an empty shortcut.
        /// </summary>
        public void ResetHotkey()
        {
            this._hotkey = Key.None;
            this._modifiers = ModifierKeys.None;
            Redraw();
        }
        /// <summary>
        /// Handles the same keys as the preview handler, using e.Key directly without the
        /// Key.System substitution.
        /// </summary>
        private void ShortcutKeyControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back || e.Key == Key.Delete)
            {
                ResetHotkey();
                return;
            }
            if (e.Key == Key.Escape)
            {                
                this._hotkey = this.DefaultShortcutKey.Key.ToWPFKey();
                this._modifiers = this.DefaultShortcutKey.Modifiers.ToWpfModifers();
                Redraw();
                return;
            }
            this._modifiers = Keyboard.Modifiers;
            this._hotkey = e.Key;
            Redraw();
        }
        /// <summary>
        /// When the released key leaves no hotkey and no modifier held, the shortcut is cleared.
        /// </summary>
        private void ShortcutKeyControl_KeyUp(object sender, KeyEventArgs e)
        {
            if (this._hotkey == Key.None && Keyboard.Modifiers == ModifierKeys.None)
            {
                ResetHotkey();
                return;
            }
        }

        private void ShortcutKeyControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The key is marked handled so that handlers which ignore handled events do not act on
            // it.
            e.Handled = true;

            // With Alt held, WPF reports Key.System and puts the real key in SystemKey. Alt+F
            // arrives as System with SystemKey F, and F is what gets stored.
            Key checkKey = e.Key == Key.System ? e.SystemKey : e.Key;

            // A modifier pressed alone changes nothing yet; the combination is read from
            // Keyboard.Modifiers when the main key arrives.
            if (checkKey == Key.LeftShift || checkKey == Key.RightShift
               || checkKey == Key.LeftCtrl || checkKey == Key.RightCtrl
               || checkKey == Key.LeftAlt || checkKey == Key.RightAlt
               || checkKey == Key.LWin || checkKey == Key.RWin)
            {
                return;
            }

            if (checkKey == Key.Back || checkKey == Key.Delete)
            {
                ResetHotkey();
                return;
            }

            // Escape reloads DefaultShortcutKey and validates it like any typed combination.
            if (e.Key == Key.Escape)
            {
                this._hotkey = this.DefaultShortcutKey.Key.ToWPFKey();
                this._modifiers = this.DefaultShortcutKey.Modifiers.ToWpfModifers();
                Redraw();
                return;
            }

            this._modifiers = Keyboard.Modifiers;
            this._hotkey = checkKey;
            Redraw();
        }
       
        public Key Hotkey
        {
            get
            {
                return _hotkey;
            }
            set
            {
                _hotkey = value;
                // Property setters redraw through the overload that skips validation. A value set
                // from code is displayed and published as given, with keysAreValid left from the
                // last validation.
                Redraw(true);  // Update the label in the control to reflect the value set.
            }
        }
        public ModifierKeys HotkeyModifiers
        {
            get
            {
                return _modifiers;
            }
            set
            {
                _modifiers = value;
                Redraw(true);  // Update the label in the control to reflect the value set should the key be valid.
            }
        }

       
        private void Redraw()
        {     
            validateUserInputAndUpdateKeys();
            updateDisplayedText();
        }

        /// <summary>
        /// Checks run top to bottom and the first matching rule decides. Insert alone, no key and a
        /// Windows key are accepted as they are. F1 alone is refused, and so is Return alone unless
        /// IsReturnEnabled is set.
        /// </summary>
        private void validateUserInputAndUpdateKeys()
        {
            this.keysAreValid = true;

            // check for a valid key combo
            if (this._modifiers == ModifierKeys.None && this._hotkey == Key.Insert)
                return;

            if (this._hotkey == Key.None)
                return;

            if (this._hotkey == Key.LWin || this._hotkey == Key.RWin)
                return;

            if (this._modifiers == ModifierKeys.None && this._hotkey == Key.F1)
            {
                this.keysAreValid = false;
                this._hotkey = Key.None;
                return;
            }

            if (this._modifiers == ModifierKeys.None && this._hotkey == Key.Return && !this.IsReturnEnabled)
            {
                this.keysAreValid = false;
                this._hotkey = Key.None;
                return;
            }

            // Shift+A or plain A is refused because A is in needNonShiftModifier, while Ctrl+A
            // passes this check; in either branch the key is cleared.
            if ((this._modifiers == ModifierKeys.Shift) || (this._modifiers == ModifierKeys.None))
            {
                if (this.needNonShiftModifier.Contains((int)_hotkey))
                {
                    if (this._modifiers == ModifierKeys.None)
                    {
                        this.keysAreValid = false;
                        this._hotkey = Key.None;
                    }
                    else
                    {
                        this.keysAreValid = false;
                        this._hotkey = Key.None;
                        return;
                    }
                }
            }

            
            // Ctrl+Alt with a top-row digit is refused, while Ctrl+Alt with a letter passes.
            if (this._modifiers == (ModifierKeys.Alt | ModifierKeys.Control))
            {
                if (this.needNonAltGrModifier.Contains((int)_hotkey))
                {
                    this.keysAreValid = false;
                    this._hotkey = Key.None;
                    return;
                }
            }

            // map the numpad digit keys to the normal digit keys
            if (this._hotkey >= Key.NumPad0 && this._hotkey <= Key.NumPad9)
                this._hotkey -= 40;
        }

        private void updateDisplayedText()
        {
            // The text is always rebuilt, with the validity flag choosing how the string is
            // written; only a valid key is sent on.
            RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutKey shortcut = this._hotkey.ToShortcutKey(this._modifiers);
            this.Text = RentaZo.Common.LightResources.KeyboardShortcuts.ShortcutKey.ShortCutKeyToString(shortcut, this.keysAreValid);
            if (this.keysAreValid)
            {
               (this.DataContext as ShortcutViewModel).ChangeShortcutKey(shortcut);
                // Going through the ShortcutKey setter also reloads _hotkey and _modifiers from
                // the converted value.
                this.ShortcutKey= _hotkey.ToShortcutKey(this._modifiers);
                if (ShortcutChanged != null)
                {
                    ShortcutChanged(this.ShortcutKey);
                }

            }
        }

        private void Redraw(bool bCalledProgramatically)
        {
            updateDisplayedText();
        }
    }
}
