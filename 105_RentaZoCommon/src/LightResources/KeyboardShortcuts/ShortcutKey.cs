/*
 * A value type pairing a key code with modifier flags, with a combined view that splits and merges
 * the two through the Keys masks, and a formatter that turns a key into display text using
 * localized names from RentaZoResourceManager.
 */
using System.Text;
using RentaZo.Common;
using System;

namespace RentaZo.Common.LightResources.KeyboardShortcuts
{
    /// <summary>
    /// Stores a key, using a key code and modifier keys.
    /// </summary>
    [Serializable]
    public struct ShortcutKey
    {
        private Keys key;
        private Keys modifiers;

        public Keys Key
        {
            get
            {
                return key;
            }
            set
            {
                key = value;
            }
        }

        public Keys Modifiers
        {
            get
            {
                return modifiers;
            }
            set
            {
                modifiers = value;
            }
        }

        /// <summary>
        /// Excluded from XML serialization because it only combines Key and Modifiers. Example:
        /// Ctrl plus S reads as Keys.S | Keys.Control, and assigning that value splits it back into
        /// Key = S and Modifiers = Control.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Keys CombinedKeys
        {
            get { return this.key | this.modifiers; }
            set
            {
                this.key = value & Keys.KeyCode;
                this.modifiers = value & Keys.Modifiers;
            }
        }

        

        /// <summary>
        /// Stores both values as given without masking, unlike the combined-keys constructor.
        /// </summary>
        public ShortcutKey(Keys key, Keys modifiers)
        {
            this.key = key;
            this.modifiers = modifiers;
        }

        /// <summary>
        /// Splits one combined value with the KeyCode and Modifiers masks, the same way the
        /// CombinedKeys setter does.
        /// </summary>
        public ShortcutKey(Keys combinedKeys)
        {
            this.key = combinedKeys & Keys.KeyCode;
            this.modifiers = combinedKeys & Keys.Modifiers;
        }

        public override string ToString()
        {
            return ShortCutKeyToString(this, true);
        }

        /// <summary>
        /// Both strings are fixed when the type is first used, so the invalid-key text is looked up
        /// only once.
        /// </summary>
        private static string invalidKeyString = RentaZoResourceManager.Instance.GetString("ShortCutKey.InvalidKey");
        private static string noneKeyString = String.Empty;

        /// <summary>
        /// Converts input key state (using a key code and modifiers) to a readable shortcut string.
        /// </summary>
        /// <param name="key">The key to convert to string.</param>
        /// <param name="keysAreValid">If false, the function returns the InvalidKey string.</param>
        public static string ShortCutKeyToString(ShortcutKey key, bool keysAreValid)
        {
            // Bail out if keys are invalid
            if (!keysAreValid)
                return invalidKeyString;

            // Bail out if no key is pressed
            if (key.Key == 0)
                return noneKeyString;

            // Bail out if only the windows key is pressed
            if (key.Key == Keys.LWin || key.Key == Keys.RWin)
                return noneKeyString;


            // Keys with no modifier are formatted alone; otherwise the modifiers come first in the
            // order Ctrl, Alt, Shift, each joined by '+', followed by the key name.
            StringBuilder sb;
            Keys actualKey;
            string keyString;

            if (key.Modifiers == 0)
            {
                if (key.Key == 0)
                {
                    return noneKeyString;
                }
                else if (key.Key == Keys.Return)
                {
                    return "Enter";
                }
                else
                {
                    // Example: F5 alone looks up "ShortCutKey.F5" and uses the result only when
                    // the lookup returns something other than that name; otherwise the enum name
                    // "F5" is shown.
                    keyString = key.Key.ToString();
                    string keyString2 = "ShortCutKey." + keyString;
                    if (RentaZoResourceManager.Instance.GetString(keyString2) != keyString2)
                        keyString = RentaZoResourceManager.Instance.GetString(keyString2);
                    return keyString;
                }
            }

            sb = new StringBuilder();

            if ((key.Modifiers & Keys.Control) != 0)
                sb.Append(RentaZoResourceManager.Instance.GetString("ShortCutKey.Ctrl"));

            // Alt is appended as literal text, while Ctrl and Shift come from resources.
            if ((key.Modifiers & Keys.Alt) != 0)
            {
                if (sb.Length > 0) sb.Append('+');
                sb.Append("Alt");
            }

            if ((key.Modifiers & Keys.Shift) != 0)
            {
                if (sb.Length > 0) sb.Append('+');
                sb.Append(RentaZoResourceManager.Instance.GetString("ShortCutKey.Shift"));
            }

            // A '+' always follows at least one modifier here, since the no-modifier case returned
            // earlier.
            if (sb.Length > 0) sb.Append('+');

            actualKey = key.Key;
            switch (actualKey)
            {
                // Arrow and page keys get localized names; Prior and Next are shown through the
                // PageUp and PageDown resources.
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Prior:
                case Keys.Next:
                    string actualKeyString = "";
                    switch (actualKey)
                    {
                        case Keys.Up:
                            actualKeyString = RentaZoResourceManager.Instance.GetString("ShortCutKey.Up");
                            break;
                        case Keys.Down:
                            actualKeyString = RentaZoResourceManager.Instance.GetString("ShortCutKey.Down");
                            break;
                        case Keys.Left:
                            actualKeyString = RentaZoResourceManager.Instance.GetString("ShortCutKey.Left");
                            break;
                        case Keys.Right:
                            actualKeyString = RentaZoResourceManager.Instance.GetString("ShortCutKey.Right");
                            break;
                        case Keys.Prior:
                            actualKeyString = RentaZoResourceManager.Instance.GetString("ShortCutKey.PageUp");
                            break;
                        case Keys.Next:
                            actualKeyString = RentaZoResourceManager.Instance.GetString("ShortCutKey.PageDown");
                            break;
                        default:
                            break;
                    }
                    sb.Append(actualKeyString);
                    break;
                default:
                    if (actualKey == Keys.Return)
                    {
                        sb.Append("Enter");
                    }
                    else if (actualKey >= Keys.D0 && actualKey <= Keys.D9)
                    {
                        // Writes the key's numeric value less 48 rather than the enum name.
                        sb.Append(((int)actualKey-48).ToString());
                    }
                    else if (actualKey == Keys.Space)
                    {
                        sb.Append(RentaZoResourceManager.Instance.GetString("ShortCutKey.Space"));
                    }
                    else
                    {
                        // Any other key falls back to the enum name, without the resource lookup
                        // used in the no-modifier branch.
                        sb.Append(actualKey.ToString());
                    }
                    break;
            }
            return sb.ToString();
        }
    }
}
