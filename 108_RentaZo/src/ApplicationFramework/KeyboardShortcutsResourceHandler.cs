/*
 * Reads and writes a list of command shortcuts as an indented XML resource, and supplies the
 * deployed default list as the default resource object. Saving writes each entry's command id, its
 * key code as an integer and its modifiers as a "+"-joined name string. Loading walks the XML node
 * by node, gathers those three values for each entry and keeps an entry only when all three were
 * read. The two private modifier helpers mirror each other: makeModifString writes names that
 * parseModifString reads back.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using Keys = RentaZo.Common.LightResources.KeyboardShortcuts.Keys;

namespace RentaZo.ApplicationFramework
{
    /// <summary>
    /// Using CommandShortcutList instanter to persist the information.
    /// </summary>
    public class KeyboardShortcutsResourceHandler : ResourceHandlerBase
    {
        public KeyboardShortcutsResourceHandler() : base (new ResourceTypeInfo("KeyboardShortcuts"))
        {}

        /// <summary>
        /// Creates the default resource item.
        /// </summary>
        /// <param name="resInfo">The resource info for the data.</param>
        /// <returns>Returns the data.</returns>
        public override object CreateDefaultResourceObject(ResourceInfo resInfo)
        {
            // Looks up the deployed default KeyboardShortcuts resource, then opens it so that its
            // data can be read.
            ResourceRef result = ResourceManager.Instance.GetDeployedDefaultResource( "KeyboardShortcuts", null );
            
            ResourceManager.Instance.OpenResource( "KeyboardShortcuts", result.Guid );
            try
            {
                return ( CommandShortcutList ) ResourceManager.Instance.GetData( "KeyboardShortcuts", result.Guid );
            }
            finally
            {
                // Closing in finally releases the opened resource even when GetData or the cast
                // throws.
                ResourceManager.Instance.CloseResource( result.Guid );
            }
        }


        #region Private helper methods
        /// <summary>
        /// Turns a "+"-separated modifier string into Keys flags. Matching is case-sensitive, and
        /// unknown tokens, including "None", are ignored, so "Ctrl+Shift" gives Control|Shift and
        /// "None" gives Keys.None.
        /// </summary>
        private static Keys parseModifString(string str)
        {
            Keys modifiers = Keys.None;
            string[] modsAsString = str.Split(new char[] { '+' });
            foreach (string s in modsAsString)
            {
                if (s == "Ctrl")
                {
                    modifiers |= Keys.Control;
                }
                else if (s == "Shift")
                {
                    modifiers |= Keys.Shift;
                }
                else if (s == "Alt")
                {
                    modifiers |= Keys.Alt;
                }
            }

            return modifiers;
        }

        /// <summary>
        /// Builds the modifier text in the fixed order Ctrl, Shift, Alt. For example, Control|Alt
        /// gives "Ctrl+Alt". With no modifier set it returns "None", which parseModifString maps
        /// back to Keys.None.
        /// </summary>
        private static string makeModifString(Keys modifiers)
        {
            bool ctrl = (modifiers & Keys.Control) == Keys.Control;
            bool shift = (modifiers & Keys.Shift) == Keys.Shift;
            bool alt = (modifiers & Keys.Alt) == Keys.Alt;
            if ((!ctrl) && (!shift) && (!alt))
            {
                return "None";
            }

            string result = "";

            if (ctrl)
            {
                result += "Ctrl";
            }

            if (shift)
            {
                // Puts a separator only after an earlier name, so the string never starts with
                // "+".
                if (result.Length > 0)
                {
                    result += "+";
                }
                result += "Shift";
            }

            if (alt)
            {
                if (result.Length > 0)
                {
                    result += "+";
                }
                result += "Alt";
            }

            return result;
        }
        #endregion

        public override void SaveDataContent(Stream stream, object data)
        {
            CommandShortcutList cmdShortcuts = (CommandShortcutList)data;
            KeysConverter keyConv = new KeysConverter();

            // The writer closes when the using block ends.
            using (XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8))
            {
                writer.WriteStartDocument();
                WriteNewLineWithSpace(writer, 0);

                writer.WriteStartElement("KeyboardShortcuts");
                // Only the root element carries a version attribute, and the loader does not read
                // it.
                writer.WriteAttributeString("version", "1.0");

                foreach (CommandShortcut cmd in cmdShortcuts.Items)
                {
                    WriteNewLineWithSpace(writer, 1);
                    writer.WriteStartElement("CommandShortcut");

                        WriteNewLineWithSpace(writer, 2);
                        writer.WriteStartElement("CommandId");
                        writer.WriteValue(cmd.CommandId);
                        writer.WriteEndElement();

                        WriteNewLineWithSpace(writer, 2);
                        writer.WriteStartElement("ShortcutKey");
                        
                            WriteNewLineWithSpace(writer, 3);
                            writer.WriteStartElement("KeyCode");
                            // The key code is stored as its integer value, which LoadDataContent
                            // reads back with ReadContentAsInt.
                            int kc = (int)cmd.ShortcutKey.Key;
                            writer.WriteValue(kc.ToString());
                            writer.WriteEndElement();

                            WriteNewLineWithSpace(writer, 3);
                            writer.WriteStartElement("Modifiers");
                            string modifiers = makeModifString(cmd.ShortcutKey.Modifiers);
                            writer.WriteValue(modifiers);
                            writer.WriteEndElement();

                        WriteNewLineWithSpace(writer, 2);
                        writer.WriteEndElement();

                    WriteNewLineWithSpace(writer, 1);
                    writer.WriteEndElement();
                }

                // After the last entry, a newline with no indent puts the closing root tag on its
                // own line.
                WriteNewLineWithSpace(writer, 0);
                writer.WriteEndDocument();
            }
        }

        /// <summary>
        /// Writes a newline followed by two spaces per level, so level 3 indents the KeyCode and
        /// Modifiers elements by six spaces.
        /// </summary>
        private void WriteNewLineWithSpace(XmlTextWriter writer, int spaceCount)
        {
            writer.WriteWhitespace(Environment.NewLine);
            for (int i = 0; i < spaceCount; i++)
            {
                writer.WriteWhitespace("  ");
            }
        }

        public override IDataWithTimestamp LoadDataContent(Stream stream, ResourceInfo resourceInfo)
        {
            CommandShortcutList result = new CommandShortcutList();
            KeysConverter keyConv = new KeysConverter();

            using (XmlTextReader reader = new XmlTextReader(stream))
            {
                // With no resolver, the reader resolves no external resources such as a DTD while
                // it parses.
                reader.XmlResolver = null;
                // ReadElement skips the declaration and whitespace to reach the first element. The
                // load continues only if that element is KeyboardShortcuts, and otherwise it
                // throws.
                if (ReadElement(reader) && reader.Name.Equals("KeyboardShortcuts"))
                {
                    // Counts how many of CommandId, KeyCode and Modifiers have been read for the
                    // current entry. It is reset when each CommandShortcut element starts.
                    short mandatoryAttributes=0;
                    CommandShortcut commandShortcut = null;
                    Keys keyCode = Keys.None;
                    Keys modifiers = Keys.None;
                    do
                    {
                        // Reaching the end of the stream ends the loop even if the closing root
                        // tag was never seen.
                        if (!reader.Read())
                        {
                            break;
                        }

                        if (reader.NodeType == XmlNodeType.Element &&
                            reader.Name == "CommandShortcut")
                        {
                            commandShortcut = new CommandShortcut();
                            mandatoryAttributes = 0;
                        }
                        else if ( reader.NodeType == XmlNodeType.EndElement &&
                                  reader.Name == "CommandShortcut")
                        {
                            // Finalizing commandshortcut after element could be read completely.
                            commandShortcut.ShortcutKey = new ShortcutKey(keyCode, modifiers);

                            // An entry is added only when the count reached 3. An entry missing
                            // one of the three elements is built but dropped.
                            if (mandatoryAttributes == 3)
                            {
                                // CommandId, KeyCode, Modifiers
                                result.Add(commandShortcut);
                            }
                        }
                        else if (reader.NodeType == XmlNodeType.Element &&
                                  reader.Name == "CommandId")
                        {
                            // Moves onto the element's text node so that ReadContentAsString
                            // returns the id text.
                            reader.Read();
                            commandShortcut.CommandId = reader.ReadContentAsString();
                            mandatoryAttributes = (short)(mandatoryAttributes + 1);
                        }
                        else if (reader.NodeType == XmlNodeType.Element &&
                                  reader.Name == "KeyCode")
                        {
                            reader.Read();
                            // Non-numeric text here makes ReadContentAsInt throw, which aborts the
                            // whole load.
                            int keyCodeInt = reader.ReadContentAsInt();
                            keyCode = (Keys)keyCodeInt;
                            mandatoryAttributes = (short)(mandatoryAttributes + 1);
                        }
                        else if (reader.NodeType == XmlNodeType.Element &&
                                  reader.Name == "Modifiers")
                        {
                            reader.Read();
                            // Parses names such as "Ctrl+Alt" into modifier flags. Names it does
                            // not recognise add nothing.
                            modifiers = parseModifString(reader.ReadContentAsString());
                            mandatoryAttributes = (short)(mandatoryAttributes + 1);
                        }

                    } while (!(reader.Name == "KeyboardShortcuts" && reader.NodeType == XmlNodeType.EndElement));
                }
                else
                {
                    throw (new Exception("Invalid root element"));
                }
            }

            return result;
        }

        /// <summary>
        /// Advances to the first element or end tag. It returns true for an element, and false for
        /// an end tag or when the stream ends first.
        /// </summary>
        private bool ReadElement(XmlTextReader reader)
        {
            reader.Read();
            do
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    return true;
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    return false;
                }
            }
            while (reader.Read());
            return false;
        }
    }
}
