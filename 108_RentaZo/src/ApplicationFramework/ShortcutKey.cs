/*
 * Holds a shortcut as a key code and its modifier flags, and converts between that pair and one
 * combined Keys value. It also formats a shortcut as display text. That text follows the current
 * UI language: German, code "de", gets translated names, and arrow and page keys use localized
 * resource strings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using RentaZo.Common;
using RentaZo.Common.Application;

namespace RentaZo.ApplicationFramework.Legacy
{
    /// <summary>
    /// Contains a key code and its modifiers for a shortcut.
    /// </summary>
    public struct ShortcutKey
    {
        private Keys key;
        public Keys Key
        {
            get { return key; }
            set { key = value; }
        }

        private Keys modifiers;
        public Keys Modifiers
        {
            get { return modifiers; }
            set { modifiers = value; }
        }

        /// <summary>
        /// XmlIgnore keeps XML serialization to Key and Modifiers, so the same data is not stored
        /// twice.
        /// </summary>
        [XmlIgnore]
        public Keys CombinedKeys
        {
            // Joins the two parts into one value. For example, key S and modifiers Control give
            // Control|S.
            get { return key | modifiers; }
            set
            {
                // Masking with KeyCode and Modifiers splits a combined value. For example,
                // Control|Shift|F5 gives key F5 and modifiers Control|Shift.
                key = value & Keys.KeyCode;
                modifiers = value & Keys.Modifiers;
            }
        }

        public ShortcutKey(Keys key, Keys modifiers)
        {
            this.key = key;
            this.modifiers = modifiers;
        }

        public ShortcutKey(Keys combinedKeys)
        {
            key = combinedKeys & Keys.KeyCode;
            modifiers = combinedKeys & Keys.Modifiers;
        }

        /// <summary>
        /// Always formats the key as valid, so ToString never returns the invalid-key text.
        /// </summary>
        public override string ToString()
        {
            return ShortCutKeyToString(this, true);
        }


        /// <summary>
        /// One builder is reused by every call and cleared at the start of formatting a shortcut
        /// that has modifiers.
        /// </summary>
        private static StringBuilder stringBuilder = new StringBuilder();

        private static string noneKeyString = String.Empty;
        /// <summary>
        /// The invalid-key text is read from resources once, when the type is first initialized,
        /// and does not follow later language changes.
        /// </summary>
        private static string invalidKeyString = RentaZo.Common.RentaZoResourceManager.Instance.
            GetString( "ShortCutKey.InvalidKey" );

        /// <summary>
        /// Returns empty text for no key or for a Windows key. With no modifiers it returns only
        /// the key name. Otherwise it joins the modifiers in the order Ctrl, Alt, Shift, then adds
        /// the main key. In German, Control|Shift|Space gives "Strg+Umschalt+Leer".
        /// </summary>
        public static string ShortCutKeyToString(ShortcutKey key, bool keysAreValid)
        {
            if (!keysAreValid)
            {
                return invalidKeyString;
            }

            if (key.Key == Keys.None)
            {
                return noneKeyString;
            }

            if (key.Key == Keys.LWin || key.Key == Keys.RWin)
            {
                return noneKeyString;
            }


            //
            //Letter button
            //
            string language = UserApplicationData.Instance.CurrentUILanguage;

            // Only the UI language "de" switches on the German names written into this method.
            bool translate = language == "de";

            if (key.Modifiers == 0)
            {
                if (key.Key == Keys.None)
                {
                    return noneKeyString;
                }
                string normalText = key.Key.ToString();
                if (translate)
                {
                    if (normalText == "Space") normalText = "Leer";
                    else if (normalText == "Up") normalText = "Pfeil oben";
                    else if (normalText == "Down") normalText = "Pfeil unten";
                    else if (normalText == "Insert") normalText = "Einfg";
                }
                return normalText;
            }

            // Clearing the shared builder stops text from an earlier call leaking into this
            // result.
            stringBuilder.Length = 0;

            //
            //Modifiers
            //
            if ((key.Modifiers & Keys.Control) != 0)
            {
                if (translate)
                {
                    stringBuilder.Append("Strg");
                }
                else
                {
                    stringBuilder.Append("Ctrl");
                }
            }

            if ((key.Modifiers & Keys.Alt) != 0)
            {
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append('+');
                }
                stringBuilder.Append("Alt");
            }

            if ((key.Modifiers & Keys.Shift) != 0)
            {
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append('+');
                }
                if (translate) stringBuilder.Append("Umschalt");
                else stringBuilder.Append("Shift");
            }

            // Whenever a modifier was written, a "+" separates the modifiers from the main key,
            // for example "Ctrl+Alt+".
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Append('+');
            }
            
            //
            //Main key
            //
            Keys keyCode = key.Key;
            // Arrow and page keys take their names from localized resources rather than from the
            // enum name.
            if (keyCode == Keys.Up || keyCode == Keys.Down || keyCode == Keys.Left || keyCode == Keys.Right || keyCode == Keys.Prior || keyCode == Keys.Next)
            {
                string nextString = "";
                if (keyCode == Keys.Up) nextString = RentaZoResourceManager.Instance.GetString("ShortCutKey.Up");
                if (keyCode == Keys.Down) nextString = RentaZoResourceManager.Instance.GetString("ShortCutKey.Down");
                if (keyCode == Keys.Left) nextString = RentaZoResourceManager.Instance.GetString("ShortCutKey.Left");
                if (keyCode == Keys.Right) nextString = RentaZoResourceManager.Instance.GetString("ShortCutKey.Right");
                if (keyCode == Keys.Prior) nextString = RentaZoResourceManager.Instance.GetString("ShortCutKey.PageUp");
                if (keyCode == Keys.Next) nextString = RentaZoResourceManager.Instance.GetString("ShortCutKey.PageDown");
                stringBuilder.Append(nextString);
            }
            else
            {
                if (keyCode == Keys.Return)
                {
                    stringBuilder.Append("Enter");
                }
                else if (keyCode >= Keys.D0 && keyCode <= Keys.D9)
                {
                    // Keys.D0 is 48, so subtracting 48 gives the digit. For example, Control|D5
                    // gives "Ctrl+5".
                    stringBuilder.Append(((int)keyCode - 48).ToString());
                }
                else
                {
                    string keyText = keyCode.ToString();
                    if (translate && keyText == "Space") keyText = "Leer";
                    stringBuilder.Append(keyText);
                }
            }

            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// List of ShortcutKey.
    /// This is used to pass an array of ShortcutKeys
    /// as a dependency member.
    /// </summary>
    public class ShortcutKeyList : List<ShortcutKey>
    {}
}
