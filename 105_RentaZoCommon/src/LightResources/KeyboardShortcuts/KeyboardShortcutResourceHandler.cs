/*
 * Reads and writes the two keyboard-shortcut resource formats through the resource framework's
 * handler base. The V2 handler stores each shortcut as an opaque XML fragment under a Shortcuts
 * root, while the V1 handler writes and parses a fixed CommandShortcut layout field by field. Each
 * handler builds its default data by opening the deployed default resource, reading its data and
 * closing it again. For each handler, SaveDataContent writes the layout that its LoadDataContent
 * expects, and both loaders first skip to the root element with ReadElement before walking its
 * children.
 */
using RentaZo.Common.ResFx;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace RentaZo.Common.LightResources.KeyboardShortcuts
{
    // Keyboard Shortcuts V2
    public class KeyboardShortcuts2ResourceHandler : ResourceHandlerBase
    {
        /// <summary>
        /// Registers the handler under the type name "KeyboardShortcuts2", which is also the name
        /// used to look up and open the deployed default in CreateDefaultResourceObject.
        /// </summary>
        public KeyboardShortcuts2ResourceHandler()
            : base(new ResourceTypeInfo(
                    "KeyboardShortcuts2",
                    ResourceSharingMode.Atomic,
                    LanguageMode.None, null, null,
                    true,
                    ResourceAssociationType.One,
                    ResourceAssociationMultiplicity.Single,
                    false,
                    true, null,
                    ResourceTypeInfo.DefaultDataVersion, 17))
        { }

        /// <summary>
        /// Returns the data of the deployed default resource rather than building an empty object;
        /// the cast throws InvalidCastException if that resource holds data of another type.
        /// </summary>
        public override object CreateDefaultResourceObject(ResourceInfo resInfo)
        {
            ResourceRef deployedDefault =
                ResourceManager.Instance.GetDeployedDefaultResource("KeyboardShortcuts2", null);
            ResourceManager.Instance.OpenResource("KeyboardShortcuts2", deployedDefault.Guid);
            try
            {
                return (KeyboardShortcutDataEx)ResourceManager.Instance.GetData("KeyboardShortcuts2", deployedDefault.Guid);
            }
            finally
            {
                // Runs even when GetData or the cast throws, so the default resource opened above
                // is always closed again.
                ResourceManager.Instance.CloseResource(deployedDefault.Guid);
            }
        }

        /// <summary>
        /// Writes an XML declaration, a Shortcuts root marked version 2.0 and one line per
        /// persisted item; WriteEndDocument closes the still-open root element.
        /// </summary>
        public override void SaveDataContent(Stream stream, object data)
        {
            KeyboardShortcutDataEx shortcuts = (KeyboardShortcutDataEx)data;
            using (XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8))
            {
                writer.WriteStartDocument();
                writer.WriteWhitespace(Environment.NewLine);
                writer.WriteStartElement("Shortcuts");
                writer.WriteAttributeString("version", "2.0");
                // Items whose combined key is Keys.None are left out, so an unbound shortcut does
                // not survive a save.
                foreach (PersistedShortcutItem item in shortcuts.PersistedShortcuts.Where(i => i.ShortcutKey.CombinedKeys != Keys.None))
                {
                    writer.WriteWhitespace(Environment.NewLine);
                    // The stored fragment is written unescaped as it stands, which keeps unknown
                    // element kinds intact; a malformed fragment makes the whole file malformed.
                    writer.WriteRaw(item.XmlFormat);
                }
                writer.WriteWhitespace(Environment.NewLine);
                writer.WriteEndDocument();
            }
        }

        /// <summary>
        /// Collects each child element of the Shortcuts root as raw XML without parsing it; the
        /// items' ShortcutKey stays default until ShortcutSerializationHelper.ConvertToShortcutItem
        /// parses the fragment.
        /// </summary>
        public override IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo)
        {
            List<PersistedShortcutItem> shortcuts = new List<PersistedShortcutItem>();
            using (XmlTextReader reader = new XmlTextReader(stream))
            {
                // With no resolver, external entities and DTD references in the stream are not
                // fetched.
                reader.XmlResolver = null;
                if (ReadElement(reader))
                {
                    // A root element with any other name is not an error here: the method returns
                    // an empty KeyboardShortcutDataEx.
                    if (reader.Name.Equals("Shortcuts"))
                    {
                        do
                        {
                            // Example: for a root holding two item elements separated by line
                            // breaks, this Read first lands on whitespace, so the inner loop is
                            // skipped; the next pass lands on the first item, ReadOuterXml takes
                            // it and stops on the following whitespace, and so on until the reader
                            // sits on the closing Shortcuts tag or reaches EOF.
                            reader.Read();
                            while (reader.NodeType == XmlNodeType.Element)
                            {
                                // ReadOuterXml moves the reader past the element it returns, so
                                // an element that directly follows another is read here as well.
                                shortcuts.Add(new PersistedShortcutItem(reader.ReadOuterXml()));
                            }
                        }
                        while (!reader.EOF && (reader.Name != "Shortcuts" || reader.NodeType != XmlNodeType.EndElement));
                    }
                }
            }
            // Also reached for an empty stream or a foreign root, giving an empty list.
            return new KeyboardShortcutDataEx(shortcuts);
        }

        /// <summary>
        /// Moves the reader to the first element node, skipping the declaration, whitespace and
        /// comments; returns false if an end tag or the end of the stream comes first. On an empty
        /// stream the first node type is None, the next Read fails and false is returned.
        /// </summary>
        private bool ReadElement(XmlTextReader reader)
        {
            reader.Read();
            do
            {

                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        return true;
                    case XmlNodeType.EndElement:
                        return false;
                    default:
                        break;
                }
            } while (reader.Read());

            return false;
        }
    }

    // Keyboard Shortcuts V1
    public class KeyboardShortcutsResourceHandler : ResourceHandlerBase
    {
        /// <summary>
        /// Registers the version 1 handler under the type name "KeyboardShortcuts", the same name
        /// used for its deployed default.
        /// </summary>
        public KeyboardShortcutsResourceHandler()
            : base(new ResourceTypeInfo(
                    "KeyboardShortcuts",
                    ResourceSharingMode.Atomic,
                    LanguageMode.None, null, null,
                    true,
                    ResourceAssociationType.One,
                    ResourceAssociationMultiplicity.Single,
                    false,
                    true, null,
                    ResourceTypeInfo.DefaultDataVersion, 8))
        { }

        /// <summary>
        /// Same open, read and close sequence as the V2 handler, but the default data must be a
        /// CommandShortcutList.
        /// </summary>
        public override object CreateDefaultResourceObject(ResourceInfo resInfo)
        {
            ResourceRef deployedDefault =
                ResourceManager.Instance.GetDeployedDefaultResource("KeyboardShortcuts", null);
            ResourceManager.Instance.OpenResource("KeyboardShortcuts", deployedDefault.Guid);
            try
            {
                return (CommandShortcutList)ResourceManager.Instance.GetData("KeyboardShortcuts", deployedDefault.Guid);
            }
            finally
            {
                ResourceManager.Instance.CloseResource(deployedDefault.Guid);
            }
        }

        /// <summary>
        /// Splits on '+' and ORs in Control, Shift and Alt for the exact, case-sensitive tokens
        /// "Ctrl", "Shift" and "Alt"; any other token, including "None", adds nothing. Example:
        /// "Ctrl+Alt" gives Keys.Control | Keys.Alt, and "None" gives Keys.None.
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

        /// <summary>
        /// Inverse of parseModifString: returns "None" when no modifier is set, otherwise the set
        /// modifiers in the order Ctrl, Shift, Alt joined by '+', so Keys.Alt | Keys.Control
        /// becomes "Ctrl+Alt".
        /// </summary>
        private static string makeModifString(Keys modifiers)
        {
            bool ctrl, shift, alt;
            ctrl = ((modifiers & Keys.Control) == Keys.Control);
            shift = ((modifiers & Keys.Shift) == Keys.Shift);
            alt = ((modifiers & Keys.Alt) == Keys.Alt);

            string resStr;
            if (!ctrl && !shift && !alt)
            {
                // no modifier keys
                return "None";
            }

            resStr = "";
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
        /// Writes a KeyboardShortcuts root marked version 1.0 with one CommandShortcut per item,
        /// each holding CommandId and a ShortcutKey with KeyCode and Modifiers. Example: command id
        /// "Save" bound to Ctrl plus a key gives CommandId "Save", KeyCode as the key's integer
        /// value and Modifiers "Ctrl".
        /// </summary>
        public override void SaveDataContent(Stream stream, object data)
        {
            CommandShortcutList shortcuts = (CommandShortcutList)data;
            using (XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8))
            {
                //Write XML data
                writer.WriteStartDocument();
                WriteNewLineWithSpace(writer, 0);

                writer.WriteStartElement("KeyboardShortcuts");
                writer.WriteAttributeString("version", "1.0");

                foreach (CommandShortcut item in shortcuts.Items)
                {
                    WriteNewLineWithSpace(writer, 1);

                    writer.WriteStartElement("CommandShortcut");
                    WriteNewLineWithSpace(writer, 2);

                    writer.WriteStartElement("CommandId");
                    writer.WriteValue(item.CommandId);
                    writer.WriteEndElement();
                    WriteNewLineWithSpace(writer, 2);

                    writer.WriteStartElement("ShortcutKey");
                    WriteNewLineWithSpace(writer, 3);

                    writer.WriteStartElement("KeyCode");
                    // The key is stored as its integer value, which LoadDataContent reads back
                    // with ReadContentAsInt.
                    writer.WriteValue(((int)item.ShortcutKey.Key).ToString());
                    writer.WriteEndElement();
                    WriteNewLineWithSpace(writer, 3);

                    writer.WriteStartElement("Modifiers");
                    string modifStr = makeModifString(item.ShortcutKey.Modifiers);
                    writer.WriteValue(modifStr);
                    writer.WriteEndElement();
                    // The indent is written before each end tag, so a closing tag lines up with
                    // its opening tag one level up.
                    WriteNewLineWithSpace(writer, 2);

                    writer.WriteEndElement();
                    WriteNewLineWithSpace(writer, 1);

                    writer.WriteEndElement();
                }

                WriteNewLineWithSpace(writer, 0);

                writer.WriteEndDocument();
            }
        }

        /// <summary>
        /// Starts a new line and indents it by two spaces per level, so level 3 gives six spaces.
        /// </summary>
        private void WriteNewLineWithSpace(XmlTextWriter writer, int spaceCount)
        {
            writer.WriteWhitespace(Environment.NewLine);
            for (int i = 0; i < spaceCount; ++i)
            {
                writer.WriteWhitespace("  ");
            }
        }

        /// <summary>
        /// Walks the stream node by node as a small state machine: a CommandShortcut start tag
        /// begins a new entry, the three field elements fill it, and the matching end tag adds it
        /// to the list. The walk ends at the closing KeyboardShortcuts tag or when Read fails.
        /// </summary>
        public override IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo)
        {
            CommandShortcutList shortcuts = new CommandShortcutList();
            using (XmlTextReader reader = new XmlTextReader(stream))
            {
                reader.XmlResolver = null;
                if (ReadElement(reader) && reader.Name.Equals("KeyboardShortcuts"))
                {
                    // Counts the fields read for the current entry; an entry is kept only when the
                    // count reaches three.
                    short readValues = 0;
                    CommandShortcut newShortcut = null;
                    Keys key = Keys.None, modif = Keys.None;
                    do
                    {
                        // Stops at the end of the stream so a file without a closing root tag
                        // still returns the entries read so far.
                        if (!reader.Read())
                            break;

                        if (reader.NodeType == XmlNodeType.Element && reader.Name == "CommandShortcut")
                        {
                            newShortcut = new CommandShortcut();
                            readValues = 0;
                        }
                        else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "CommandShortcut")
                        {
                            // The key is attached whether or not the entry is complete, but only
                            // an entry with three fields read is added.
                            newShortcut.ShortcutKey = new ShortcutKey(key, modif);
                            if (readValues == 3)
                                shortcuts.Add(newShortcut);
                        }
                        else if (reader.NodeType == XmlNodeType.Element && reader.Name == "CommandId")
                        {
                            // Steps from the start tag onto its text node so ReadContentAsString
                            // returns the element's content.
                            reader.Read();
                            newShortcut.CommandId = reader.ReadContentAsString();
                            readValues++;
                        }
                        else if (reader.NodeType == XmlNodeType.Element && reader.Name == "KeyCode")
                        {
                            reader.Read();
                            // Throws if the KeyCode text is not an integer, which aborts the whole
                            // load.
                            int keyCode = reader.ReadContentAsInt();
                            key = (Keys)keyCode;
                            readValues++;
                        }
                        else if (reader.NodeType == XmlNodeType.Element && reader.Name == "Modifiers")
                        {
                            reader.Read();
                            modif = parseModifString(reader.ReadContentAsString());
                            readValues++;
                        }
                    }
                    while (reader.Name != "KeyboardShortcuts" || reader.NodeType != XmlNodeType.EndElement);

                }
                else
                {
                    // Unlike the V2 loader, a missing or differently named root element is an
                    // error here.
                    throw new Exception("Invalid root element");
                }
            }
            return shortcuts;
        }

        /// <summary>
        /// Same skip-to-first-element logic as the V2 handler's ReadElement.
        /// </summary>
        private bool ReadElement(XmlTextReader reader)
        {
            reader.Read();
            do
            {

                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        return true;
                    case XmlNodeType.EndElement:
                        return false;
                    default:
                        break;
                }
            } while (reader.Read());

            return false;
        }
    }
}
