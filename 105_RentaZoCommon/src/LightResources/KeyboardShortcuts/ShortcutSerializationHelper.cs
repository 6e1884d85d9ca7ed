/*
 * Converts shortcut items to and from the XML fragments kept in PersistedShortcutItem and adapts
 * keyboard data sets to a target server version. Saving goes through getXmlFormat, one element
 * builder per item kind, getXmlShortcut and makeModifString; loading parses the fragment,
 * dispatches on the element name in readShortcutType and reads the nested key with readShortcutKey
 * and parseModifString. Unrecognized elements become UnknownShortcutItem and are written back
 * verbatim.
 */
using System;
using System.Xml.Linq;
using RentaZo.Activator.Common;

namespace RentaZo.Common.LightResources.KeyboardShortcuts
{
    public static class ShortcutSerializationHelper
    {
        /// <summary>
        /// The persisted item gets both the generated fragment and a copy of the item's key, so it
        /// needs no reparsing before being saved.
        /// </summary>
        public static PersistedShortcutItem ConvertToPersistedItem(ShortcutItem shortcut)
        {
            string xmlFormat = getXmlFormat(shortcut);
            return new PersistedShortcutItem(xmlFormat, shortcut.ShortcutKey);
        }

        /// <summary>
        /// Also copies the parsed key back onto the persisted item. readShortcutType can return
        /// null for an invalid command, symbol or tag, and then null is returned.
        /// </summary>
        public static ShortcutItem ConvertToShortcutItem(PersistedShortcutItem persistedShortcut)
        {
            // XElement.Parse throws on a fragment that is not well-formed XML.
            ShortcutItem restored = readShortcutType(XElement.Parse(persistedShortcut.XmlFormat));
            if (restored == null)
                return null;
            persistedShortcut.ShortcutKey = restored.ShortcutKey;
            return restored;
        }

        /// <summary>
        /// A target at or above the QuickTagInsertion minimum gets the same instance back, not a
        /// copy; an older target gets a KeyboardShortcutData with the same timestamp and clones of
        /// every item except tag shortcuts, which are dropped.
        /// </summary>
        public static IDataWithTimestamp GetCompatibleKeyboardData(KeyboardShortcutDataEx shortcut, RentaZoVersion targetVersion)
        {
            if (targetVersion.IsVersionMinimum(ServerMinVersions.QuickTagInsertion))
                return shortcut;
            
            KeyboardShortcutData incompat = new KeyboardShortcutData();
            incompat.Timestamp = shortcut.Timestamp;
            foreach (var item in shortcut.Items)
            {
                if ((item is TagShortcutItem) == false)
                    incompat.Add(item.Clone());
            }
            return incompat;
        }

        /// <summary>
        /// The reverse of the overload above: an older target gets the same instance back, and a
        /// newer one gets a KeyboardShortcutDataEx holding clones of every item with the timestamp
        /// kept.
        /// </summary>
        public static IDataWithTimestamp GetCompatibleKeyboardData(KeyboardShortcutData shortcut, RentaZoVersion targetVersion)
        {
            if (!targetVersion.IsVersionMinimum(ServerMinVersions.QuickTagInsertion))
                return shortcut;

            KeyboardShortcutDataEx incompat = new KeyboardShortcutDataEx();
            incompat.Timestamp = shortcut.Timestamp;
            foreach (var item in shortcut.Items)
            {
                incompat.Add(item.Clone());
            }
            return incompat;
        }

        /// <summary>
        /// Unknown items return their stored XML unchanged; the other kinds build a fresh element
        /// named after their kind.
        /// </summary>
        private static string getXmlFormat(ShortcutItem shortcut)
        {
            if (shortcut is UnknownShortcutItem)
                return ((UnknownShortcutItem)shortcut).XmlFormat;

            XElement shortcutElement = null;
            if (shortcut is CommandShortcutItem)
                shortcutElement = getXmlCommand(shortcut as CommandShortcutItem);
            else if (shortcut is SymbolShortcutItem)
                shortcutElement = getXmlSymbol(shortcut as SymbolShortcutItem);
            if (shortcut is TagShortcutItem)
                shortcutElement = getXmlTag(shortcut as TagShortcutItem);

            return shortcutElement.ToString();
        }

        /// <summary>
        /// IsSelfClosing is written as "True" or "False", and readTag accepts either case.
        /// </summary>
        private static XElement getXmlTag(TagShortcutItem tag)
        {
            return new XElement("Tag",
                new XElement("Name", tag.InlineTag.Name),
                new XElement("ExpandedText", tag.InlineTag.ExpandedTag),
                new XElement("IsSelfClosing", tag.InlineTag.IsSelfClosing ? "True" : "False"),
                getXmlShortcut(tag.ShortcutKey));
        }

        private static XElement getXmlCommand(CommandShortcutItem command)
        {
            return new XElement("Command",
                new XElement("Id", command.CommandId),
                getXmlShortcut(command.ShortcutKey));
        }

        private static XElement getXmlSymbol(SymbolShortcutItem symbol)
        {
            return new XElement("Symbol",
                new XElement("Id", symbol.SymbolId),
                getXmlShortcut(symbol.ShortcutKey));
        }

        /// <summary>
        /// Example: a key with Control and Shift gives a ShortcutKey element whose KeyCode is the
        /// key's integer value and whose Modifiers text is "Ctrl+Shift".
        /// </summary>
        private static XElement getXmlShortcut(ShortcutKey shortcut)
        {
            int keycode = (int)shortcut.Key;
            string modif = makeModifString(shortcut.Modifiers);
            return new XElement("ShortcutKey",
                new XElement("KeyCode", keycode),
                new XElement("Modifiers", modif));
        }

        /// <summary>
        /// Same encoding as the V1 handler's version: "None" when no modifier is set, otherwise
        /// Ctrl, Shift and Alt in that order joined by '+'.
        /// </summary>
        private static string makeModifString(Keys modifiers)
        {
            bool ctrl, shift, alt;
            ctrl = ((modifiers & Keys.Control) == Keys.Control);
            shift = ((modifiers & Keys.Shift) == Keys.Shift);
            alt = ((modifiers & Keys.Alt) == Keys.Alt);

            if (!ctrl && !shift && !alt)
                return "None"; // no modifier keys

            string resStr = "";
            if (ctrl)
                resStr += "Ctrl";
            if (shift)
            {
                if (resStr.Length > 0) resStr += "+";
                resStr += "Shift";
            }
            if (alt)
            {
                if (resStr.Length > 0) resStr += "+";
                resStr += "Alt";
            }
            return resStr;
        }

        /// <summary>
        /// Dispatches on the element's local name; any name other than Command, Symbol or Tag is
        /// kept as an unknown item instead of being rejected.
        /// </summary>
        private static ShortcutItem readShortcutType(XElement shortcutElement)
        {
            switch (shortcutElement.Name.LocalName)
            {
                case "Command":
                    return readCommand(shortcutElement);
                case "Symbol":
                    return readSymbol(shortcutElement);
                case "Tag":
                    return readTag(shortcutElement);
                default:
                    return readUnknown(shortcutElement);
            }
        }

        private static SymbolShortcutItem readSymbol(XElement symbolElement)
        {
            if (symbolElement.Name != "Symbol")
                return null;

            // -1 marks a missing Id; a non-numeric Id rejects the whole element at once.
            int decimalCode = -1;
            ShortcutKey key = default(ShortcutKey);
            foreach (var child in symbolElement.Descendants())
            {
                if (child.Name == "Id")
                {
                    if (!int.TryParse(child.Value, out decimalCode))
                        return null;
                }
                else if (child.Name == "ShortcutKey")
                {
                    key = readShortcutKey(child);
                }
            }
            // A symbol without an Id or with no usable key is discarded by returning null.
            if (decimalCode == -1 || key.CombinedKeys == Keys.None)
                return null;

            return new SymbolShortcutItem(decimalCode, key);
        }

        /// <summary>
        /// Descendants also visits deeper levels, but only KeyCode and Modifiers elements are read.
        /// A missing or non-numeric KeyCode gives Keys.None, which makes the command, symbol and
        /// tag readers reject the element.
        /// </summary>
        private static ShortcutKey readShortcutKey(XElement keyElement)
        {
            int keyCode = -1;
            Keys modifier = Keys.None;
            foreach (var child in keyElement.Descendants())
            {
                if (child.Name == "KeyCode")
                {
                    if (!int.TryParse(child.Value, out keyCode))
                        return new ShortcutKey(Keys.None);
                }
                else if (child.Name == "Modifiers")
                {
                    modifier = parseModifString(child.Value);
                }
            }
            // An explicit KeyCode of -1 is treated the same as a missing one.
            if (keyCode == -1)
                return new ShortcutKey(Keys.None);

            return new ShortcutKey((Keys)keyCode, modifier);
        }

        private static CommandShortcutItem readCommand(XElement commandElement)
        {
            string commandId = string.Empty;
            ShortcutKey key = default(ShortcutKey);
            foreach (var child in commandElement.Descendants())
            {
                if (child.Name == "Id")
                {
                    commandId = child.Value;
                }
                else if (child.Name == "ShortcutKey")
                {
                    key = readShortcutKey(child);
                }
            }
            // A command needs both a non-empty Id and a key other than Keys.None.
            if (string.IsNullOrEmpty(commandId) || key.CombinedKeys == Keys.None)
                return null;

            return new CommandShortcutItem(commandId, key);
        }

        /// <summary>
        /// Name and expanded text may be empty; only a missing or unusable key rejects the tag.
        /// </summary>
        private static TagShortcutItem readTag(XElement tagElement)
        {
            string name = string.Empty, expandedText = string.Empty;
            bool isSelfClosing = false;
            ShortcutKey key = default(ShortcutKey);

            foreach (var child in tagElement.Descendants())
            {
                if (child.Name == "Name")
                {
                    name = child.Value;
                }
                else if (child.Name == "IsSelfClosing")
                {
                    // Only the text "true", in any letter case, counts as self-closing; any other
                    // value reads as false.
                    isSelfClosing = child.Value.Equals("true", StringComparison.InvariantCultureIgnoreCase);
                }
                else if (child.Name == "ExpandedText")
                {
                    expandedText = child.Value;
                }
                else if (child.Name == "ShortcutKey")
                {
                    key = readShortcutKey(child);
                }
            }
            if (key.CombinedKeys == Keys.None)
                return null;

            return new TagShortcutItem(name, expandedText, isSelfClosing, key);
        }

        /// <summary>
        /// Always returns an item, even when no key is found, and keeps the element's full XML so
        /// it can be saved back unchanged.
        /// </summary>
        private static UnknownShortcutItem readUnknown(XElement unknownElement)
        {
            ShortcutKey key = default(ShortcutKey);
            foreach (var child in unknownElement.Descendants())
            {
                if (child.Name == "ShortcutKey")
                {
                    key = readShortcutKey(child);
                }
            }
            
            return new UnknownShortcutItem(unknownElement.ToString(), key);
        }

        /// <summary>
        /// Splits on '+' and ORs in the exact, case-sensitive tokens "Ctrl", "Shift" and "Alt";
        /// "None" and any other token add nothing.
        /// </summary>
        private static Keys parseModifString(string str)
        {
            Keys modifString = Keys.None;
            string[] modifStrings = str.Split('+');
            foreach (string s in modifStrings)
            {
                if (s == "Ctrl")
                    modifString |= Keys.Control;
                else if (s == "Shift")
                    modifString |= Keys.Shift;
                else if (s == "Alt")
                    modifString |= Keys.Alt;
            }
            return modifString;
        }
    }
}
