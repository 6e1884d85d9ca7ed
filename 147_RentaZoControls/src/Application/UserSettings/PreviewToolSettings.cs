/*
 * Keeps a master on/off switch and a list of registered preview tools in one shared instance,
 * stored as an XML file under the user's application data folder. The first read of Instance loads
 * the file with a forward-only XmlTextReader. It falls back to an empty instance when the file is
 * absent or in design mode. Every mutating member takes lockObj, changes the in-memory list of
 * PersistedPreviewToolSettings and rewrites the whole file through save. Getters hand out
 * RegisteredPreviewToolSettings built by the Convert extensions at the end, not the stored
 * objects.
 */
using RentaZo.Controls.PreviewFramework.ExternalPreview;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace RentaZo.Controls.Application.UserSettings
{
    public class PreviewToolSettings : IPreviewToolSettings
    {
        /// <summary>
        /// Element and attribute names of the XML file; load and save both use these constants, so
        /// changing one changes the file format and values saved under the old name are no longer
        /// picked up on load.
        /// </summary>
        private const string RootElementName = "PreviewToolSettings";
        private const string PreviewToolsEnabledElementName = "PrviewToolsEnabled";
        private const string PreviewToolsElementName = "RegisteredPreviewTools";
        private const string RegisteredPreviewToolElementName = "RegisteredPreviewTool";
        private const string PreviewToolIdAttributeName = "Id";
        private const string PreviewToolNameElementName = "Name";
        private const string PreviewToolDescriptionElementName = "ToolDescription";
        private const string AutoStartupElementName = "AutoStartup";
        private const string AutoStartupCommandElementName = "AutoStartupCommand";
        private const string PreviewPartIdRegexElementName = "PreviewPartIdRegex";
        private const string RequiresWebPreviewBaseUrlElementName = "RequiresWebPreviewBaseUrl";
        private const string ContentComplexityElementName = "ContentComplexity";
        private const string RequiredPropertiesElementName = "RequiredProperties";
        private const string EnabledElementName = "Enabled";
        private const string AcceptFocusChangeEventsElementName = "AcceptFocusChangeEvents";

        /// <summary>
        /// Booleans are written as exactly these strings and load compares them case-sensitively,
        /// so "True" or "1" counts as missing for a tool flag and as false for the master switch.
        /// </summary>
        private const string TrueValue = "true";
        private const string FalseValue = "false";

        /// <summary>
        /// Created lazily by Instance; syncRoot guards only that creation, while lockObj guards the
        /// state of the instance.
        /// </summary>
        private static PreviewToolSettings instance = null;
        private static readonly object syncRoot = new Object();

        private readonly object lockObj = new object();

        /// <summary>
        /// Master switch, true unless the file says otherwise; while it is false
        /// GetEnabledPreviewTools returns nothing, whatever each tool's own Enabled flag holds.
        /// </summary>
        private bool previewToolsEnabled = true;
        /// <summary>
        /// Kept in file order; RegisterPreviewTool keeps ids unique, which the SingleOrDefault
        /// lookups below depend on.
        /// </summary>
        private List<PersistedPreviewToolSettings> previewTools;

        /// <summary>
        /// Raised by RegisterPreviewTool after the file has been saved, while lockObj is still
        /// held.
        /// </summary>
        public event EventHandler<PreviewToolRegisteredEventArgs> PreviewToolRegistered;

        protected virtual void OnPreviewToolRegistered(PreviewToolRegisteredEventArgs e)
        {
            PreviewToolRegistered?.Invoke(this, e);
        }

        public class PreviewToolRegisteredEventArgs
        {
            /// <summary>
            /// Rejects null so handlers can rely on RegisteredPreviewTool being set; it carries the
            /// object the caller passed to RegisterPreviewTool, not the stored copy.
            /// </summary>
            public PreviewToolRegisteredEventArgs(RegisteredPreviewToolSettings previewTool)
            {
                if (previewTool == null)
                {
                    throw new ArgumentNullException(nameof(previewTool));
                }

                RegisteredPreviewTool = previewTool;
            }

            public RegisteredPreviewToolSettings RegisteredPreviewTool { get; }
        }

        /// <summary>
        /// Double-checked locking: the outer test avoids taking syncRoot once the instance exists,
        /// and the inner test stops two threads that both saw null from loading twice. An exception
        /// thrown while loading, such as an XmlException from a malformed file, passes out of this
        /// getter and leaves instance null, so the next access tries again.
        /// </summary>
        public static PreviewToolSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = createInstance();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Turns load's null (design mode or no file) into an empty instance with the master switch
        /// on and no tools.
        /// </summary>
        private static PreviewToolSettings createInstance()
        {
            PreviewToolSettings newInstance = load();
            if (newInstance == null) { newInstance = new PreviewToolSettings(); }
            return newInstance;
        }

        public PreviewToolSettings()
        {
            previewTools = new List<PersistedPreviewToolSettings>();
        }

        /// <summary>
        /// Reads the whole file in one forward pass. Child values are gathered into the local
        /// accumulators below, and a tool is built only when the closing RegisteredPreviewTool tag
        /// is reached, so the order of children within a tool does not matter.
        /// </summary>
        private static PreviewToolSettings load()
        {
            if (DesignHelper.IsDesigning()) { return null; }

            // A missing file yields null rather than an empty instance; createInstance supplies
            // the fallback.
            if (!File.Exists(ConfigPath)) { return null; }
            PreviewToolSettings deserializedObject = new PreviewToolSettings();

            using (XmlTextReader reader = new XmlTextReader(ConfigPath))
            {
                // Accumulators for the tool being read; they are reset after each closing tool
                // tag, whether or not the tool was added, so one tool's values never complete the
                // next.
                Guid previewToolId = Guid.Empty;
                string previewToolName = null;
                string previewToolDescription = null;
                string autoStartupCommand = null;
                string previewPartIdRegex = null;
                bool? requiresWebPreviewBaseUrl = null;
                ContentComplexityLevel? contentComplexity = null;
                string[] requiredProperties = null;
                bool? enabled = null;
                bool? autoStartup = null;
                bool? acceptFocusChangeEvents = null;

                // ReadElementContentAsString leaves the reader on the node after the element's end
                // tag, and the next Read moves past that node; in files written by save that node
                // is indentation whitespace.
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == PreviewToolsEnabledElementName)
                        {
                            // Anything but exactly "true", including an empty element, turns the
                            // master switch off.
                            deserializedObject.previewToolsEnabled = reader.ReadElementContentAsString() == TrueValue;
                        }
                        else if (reader.Name == RegisteredPreviewToolElementName)
                        {
                            // On failure Guid.TryParse sets previewToolId to Guid.Empty, and Skip
                            // moves past the whole tool element including its end tag, so the
                            // EndElement branch never runs for it and the tool is dropped.
                            if (!Guid.TryParse(reader.GetAttribute(PreviewToolIdAttributeName), out previewToolId))
                            {
                                reader.Skip();
                            }
                        }
                        else if (reader.Name == PreviewToolNameElementName)
                        {
                            previewToolName = reader.ReadElementContentAsString();
                        }
                        else if (reader.Name == PreviewToolDescriptionElementName)
                        {
                            previewToolDescription = reader.ReadElementContentAsString();
                        }
                        else if (reader.Name == PreviewPartIdRegexElementName)
                        {
                            previewPartIdRegex = reader.ReadElementContentAsString();
                        }
                        else if (reader.Name == RequiresWebPreviewBaseUrlElementName)
                        {
                            string value = reader.ReadElementContentAsString();
                            // Maps "true" to true, "false" to false and any other text to null,
                            // which later keeps the tool from being added.
                            requiresWebPreviewBaseUrl = value == TrueValue ? true : value == FalseValue ? false : (bool?)null;
                        }
                        else if (reader.Name == AutoStartupCommandElementName)
                        {
                            autoStartupCommand = reader.ReadElementContentAsString();
                        }
                        else if (reader.Name == ContentComplexityElementName)
                        {
                            string value = reader.ReadElementContentAsString();
                            // Enum.TryParse is case-sensitive here and also accepts numeric text,
                            // for example "1" gives PlainWithInterpretedFormatting; text that does
                            // not parse leaves contentComplexity null.
                            if (Enum.TryParse(value, out ContentComplexityLevel parsedValue))
                            {
                                contentComplexity = parsedValue;
                            }
                        }
                        else if (reader.Name == RequiredPropertiesElementName)
                        {
                            string value = reader.ReadElementContentAsString();

                            if (value != null)
                            {
                                // An empty element reads as an empty string and splits to an empty
                                // array, so a tool with no required properties still loads.
                                // Example: "a;;b" gives ["a", "b"] because empty entries are
                                // removed.
                                requiredProperties = value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                            }
                        }
                        else if (reader.Name == EnabledElementName)
                        {
                            string value = reader.ReadElementContentAsString();
                            enabled = value == TrueValue ? true : value == FalseValue ? false : (bool?)null;
                        }
                        else if (reader.Name == AutoStartupElementName)
                        {
                            string value = reader.ReadElementContentAsString();
                            autoStartup = value == TrueValue ? true : value == FalseValue ? false : (bool?)null;
                        }
                        else if (reader.Name == AcceptFocusChangeEventsElementName)
                        {
                            string value = reader.ReadElementContentAsString();
                            acceptFocusChangeEvents = value == TrueValue ? true : value == FalseValue ? false : (bool?)null;
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        if (reader.Name == RegisteredPreviewToolElementName)
                        {
                            // All ten values must be present and valid; a tool missing any of
                            // them, or with an empty name, description, regex or command, is left
                            // out without an error.
                            if (!string.IsNullOrEmpty(previewToolName) &&
                                !string.IsNullOrEmpty(previewToolDescription) &&
                                !string.IsNullOrEmpty(previewPartIdRegex) &&
                                requiresWebPreviewBaseUrl != null &&
                                !string.IsNullOrEmpty(autoStartupCommand) &&
                                contentComplexity != null &&
                                requiredProperties != null &&
                                enabled != null &&
                                autoStartup != null &&
                                acceptFocusChangeEvents != null)
                            {
                                deserializedObject.previewTools.Add(new PersistedPreviewToolSettings
                                {
                                    PreviewToolId = previewToolId,
                                    PreviewToolName = previewToolName,
                                    PreviewToolDescription = previewToolDescription,
                                    AutoStartupCommand = autoStartupCommand,
                                    PreviewPartIdRegex = previewPartIdRegex,
                                    RequiresWebPreviewBaseUrl = requiresWebPreviewBaseUrl.Value,
                                    ContentComplexity = contentComplexity.Value,
                                    RequiredProperties = requiredProperties,
                                    Enabled = enabled.Value,
                                    AutoStartup = autoStartup.Value,
                                    AcceptFocusChangeEvents = acceptFocusChangeEvents.Value
                                });
                            }

                            previewToolId = Guid.Empty;
                            previewToolName = null;
                            previewToolDescription = null;
                            previewPartIdRegex = null;
                            requiresWebPreviewBaseUrl = null;
                            autoStartupCommand = null;
                            contentComplexity = null;
                            requiredProperties = null;
                            enabled = null;
                            autoStartup = null;
                            acceptFocusChangeEvents = null;
                        }
                    }
                }
            }
            // An existing file with no valid tools still returns an instance, with an empty list.
            return deserializedObject;
        }

        /// <summary>
        /// Rewrites the whole file from the in-memory state on each call; every caller already
        /// holds lockObj, so two saves of this instance do not interleave.
        /// </summary>
        private void save()
        {
            // In design mode nothing is written, matching load, which reads nothing there.
            if (DesignHelper.IsDesigning()) { return; }

            try
            {
                using (XmlTextWriter writer = new XmlTextWriter(ConfigPath, System.Text.Encoding.UTF8))
                {
                    // The indentation puts whitespace nodes between elements; these are the nodes
                    // load's loop steps over after each value it reads.
                    writer.Formatting = Formatting.Indented;

                    writer.WriteStartDocument();
                    writer.WriteStartElement(RootElementName);

                    writer.WriteStartElement(PreviewToolsEnabledElementName);
                    writer.WriteString(previewToolsEnabled ? TrueValue : FalseValue);
                    writer.WriteEndElement();

                    writer.WriteStartElement(PreviewToolsElementName);
                    // Children are written in a fixed order, but load accepts them in any order.
                    foreach (var previewTool in previewTools)
                    {
                        writer.WriteStartElement(RegisteredPreviewToolElementName);
                        // Guid.ToString gives the default hyphenated form, which Guid.TryParse in
                        // load reads back.
                        writer.WriteAttributeString(PreviewToolIdAttributeName, previewTool.PreviewToolId.ToString());

                        writer.WriteStartElement(PreviewToolNameElementName);
                        writer.WriteString(previewTool.PreviewToolName);
                        writer.WriteEndElement();

                        writer.WriteStartElement(PreviewToolDescriptionElementName);
                        writer.WriteString(previewTool.PreviewToolDescription);
                        writer.WriteEndElement();

                        writer.WriteStartElement(AutoStartupCommandElementName);
                        writer.WriteString(previewTool.AutoStartupCommand);
                        writer.WriteEndElement();

                        writer.WriteStartElement(PreviewPartIdRegexElementName);
                        writer.WriteString(previewTool.PreviewPartIdRegex);
                        writer.WriteEndElement();

                        writer.WriteStartElement(RequiresWebPreviewBaseUrlElementName);
                        writer.WriteString(previewTool.RequiresWebPreviewBaseUrl ? TrueValue : FalseValue);
                        writer.WriteEndElement();

                        writer.WriteStartElement(ContentComplexityElementName);
                        // The enum member name is stored, for example "Minimal", so renaming a
                        // member of the nested ContentComplexityLevel changes what load accepts.
                        writer.WriteString(previewTool.ContentComplexity.ToString());
                        writer.WriteEndElement();

                        writer.WriteStartElement(RequiredPropertiesElementName);
                        // Properties are joined with ';' and split again on load, so a name
                        // containing ';' comes back as two entries and an empty name disappears.
                        writer.WriteString(string.Join(";", previewTool.RequiredProperties));
                        writer.WriteEndElement();

                        writer.WriteStartElement(EnabledElementName);
                        writer.WriteString(previewTool.Enabled ? TrueValue : FalseValue);
                        writer.WriteEndElement();

                        writer.WriteStartElement(AutoStartupElementName);
                        writer.WriteString(previewTool.AutoStartup ? TrueValue : FalseValue);
                        writer.WriteEndElement();

                        writer.WriteStartElement(AcceptFocusChangeEventsElementName);
                        writer.WriteString(previewTool.AcceptFocusChangeEvents ? TrueValue : FalseValue);
                        writer.WriteEndElement();

                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();

                    writer.WriteEndDocument();
                }
            }
            catch (Exception exception)
            {
                // Write errors go to the shared ExceptionHandler instead of being thrown, so a
                // change made in memory stays in effect even when the file was not written.
                ExceptionHandler.Instance.ProcessExceptionWithResId(exception, "Common.UserApplicationData.saveUserAppData", true);
            }
        }
        
        public static string ConfigPath
        {
            get
            {
                // Built by concatenation: application data folder, backslash, ClientAppDirName,
                // backslash, then the file name.
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\"
                    + Common.AppDefines.ClientAppDirName + "\\" + "Preferences-preview-tools.xml";
            }
        }

        public bool PreviewToolsEnabled
        {
            get
            {
                // Reads under lockObj so a value set on another thread is seen.
                lock(lockObj)
                {
                    return this.previewToolsEnabled;
                }
            }

            set
            {
                lock (lockObj)
                {
                    // Only a real change saves and starts or stops the tool manager; assigning the
                    // current value does nothing.
                    if (this.previewToolsEnabled != value)
                    {
                        this.previewToolsEnabled = value;

                        // The file is written before the manager is told, and all of it happens
                        // while lockObj is held.
                        this.save();

                        if (this.previewToolsEnabled)
                        {
                            // StartAsync is not awaited here, so the setter returns without
                            // waiting for start-up.
                            PreviewToolManager.Instance.StartAsync();
                        }
                        else
                        {
                            PreviewToolManager.Instance.Stop();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rejects a duplicate id before changing anything, then stores a converted copy, saves and
        /// raises PreviewToolRegistered. Handlers run while lockObj is held; Monitor locks are
        /// reentrant, so a handler on the same thread can call back into this instance, while
        /// another thread doing so waits until the handler returns.
        /// </summary>
        public void RegisterPreviewTool(RegisteredPreviewToolSettings settings)
        {
            lock (lockObj)
            {
                if (this.previewTools.Any(t => t.PreviewToolId == settings.PreviewToolId))
                {
                    throw new Exception("There is already a registered preview tool with this id.");
                }

                // Convert builds a new PersistedPreviewToolSettings, so later changes to the
                // caller's object do not reach the list, though RequiredProperties is the same
                // array reference.
                this.previewTools.Add(settings.Convert());

                this.save();

                this.OnPreviewToolRegistered(new PreviewToolRegisteredEventArgs(settings));
            }
        }

        /// <summary>
        /// Overwrites every field of the stored tool in place and then saves; an unknown id throws
        /// before anything changes.
        /// </summary>
        public void UpdatePreviewToolSettings(RegisteredPreviewToolSettings settings)
        {
            lock (lockObj)
            {
                // Ids are expected to be unique; with two matches SingleOrDefault throws
                // InvalidOperationException.
                var tool = this.previewTools.SingleOrDefault(t => t.PreviewToolId == settings.PreviewToolId);
                if (tool == null)
                {
                    throw new Exception("There is no registered preview tool with this id.");
                }
                tool.PreviewToolName = settings.PreviewToolName;
                tool.PreviewToolId = settings.PreviewToolId;
                tool.PreviewToolName = settings.PreviewToolName;
                tool.PreviewToolDescription = settings.PreviewToolDescription;
                tool.AutoStartupCommand = settings.AutoStartupCommand;
                tool.PreviewPartIdRegex = settings.PreviewPartIdRegex;
                tool.RequiresWebPreviewBaseUrl = settings.RequiresWebPreviewBaseUrl;
                // Maps the public enum to the nested one; a value outside its two members throws.
                tool.ContentComplexity = settings.ContentComplexity.Convert();
                tool.RequiredProperties = settings.RequiredProperties;
                tool.Enabled = settings.Enabled;
                tool.AutoStartup = settings.AutoStartup;
                tool.AcceptFocusChangeEvents = settings.AcceptFocusChangeEvents;

                this.save();
            }
        }

        /// <summary>
        /// Returns a freshly converted object, so changing it does not alter the stored settings
        /// until UpdatePreviewToolSettings is called with it.
        /// </summary>
        public bool TryGetPreviewToolSettings(Guid previewToolId, out RegisteredPreviewToolSettings settings)
        {
            lock(lockObj)
            {
                var tool = this.previewTools.SingleOrDefault(t => t.PreviewToolId == previewToolId);
                if (tool != null)
                {
                    settings = tool.Convert();
                    return true;
                }

                settings = null;
                return false;
            }
        }

        /// <summary>
        /// Matches by id only, so any object with the right PreviewToolId removes the stored tool
        /// even if its other fields differ; an unknown id throws and leaves the file untouched.
        /// </summary>
        public void RemovePreviewTool(RegisteredPreviewToolSettings settings)
        {
            lock (lockObj)
            {
                var tool = this.previewTools.SingleOrDefault(t => t.PreviewToolId == settings.PreviewToolId);
                if (tool == null)
                {
                    throw new Exception("There is no registered preview tool with this id.");
                }

                this.previewTools.Remove(tool);

                this.save();
            }
        }

        public IEnumerable<RegisteredPreviewToolSettings> GetPreviewTools()
        {
            lock (lockObj)
            {
                // ToList runs inside the lock, so the result is a snapshot and enumerating it
                // later cannot race with changes to previewTools.
                return this.previewTools.Select(t => t.Convert()).ToList();
            }
        }

        public IEnumerable<RegisteredPreviewToolSettings> GetEnabledPreviewTools()
        {
            lock (lockObj)
            {
                // Example: with the master switch on and tools A (Enabled) and B (not enabled) the
                // result is [A]; with the switch off it is empty.
                return this.previewToolsEnabled ? this.previewTools.Where(t => t.Enabled).Select(t => t.Convert()).ToList() : Enumerable.Empty<RegisteredPreviewToolSettings>();
            }
        }

        /// <summary>
        /// Storage form held in memory and written to the file; it mirrors
        /// RegisteredPreviewToolSettings but uses the nested ContentComplexityLevel, whose member
        /// names are what the file contains.
        /// </summary>
        internal class PersistedPreviewToolSettings
        {
            public Guid PreviewToolId { get; set; }
            public string PreviewToolName { get; set; }
            public string PreviewToolDescription { get; set; }
            public string AutoStartupCommand { get; set; }
            public string PreviewPartIdRegex { get; set; }
            public bool RequiresWebPreviewBaseUrl { get; set; }
            public ContentComplexityLevel ContentComplexity { get; set; }
            public string[] RequiredProperties { get; set; }
            public bool Enabled { get; set; }
            public bool AutoStartup { get; set; }
            public bool AcceptFocusChangeEvents { get; set; }
        }

        /// <summary>
        /// Members must match the public ContentComplexityLevel by name; the Convert switches map
        /// them one to one and throw for anything else.
        /// </summary>
        internal enum ContentComplexityLevel
        {
            Minimal,
            PlainWithInterpretedFormatting
        }
    }

    /// <summary>
    /// Converts both ways between the stored and public tool settings and between the two
    /// ContentComplexityLevel enums; the unqualified ContentComplexityLevel in this class is the
    /// public one, not the nested one.
    /// </summary>
    internal static class PreviewToolSettingsExtensions
    {
        /// <summary>
        /// Builds a new public object field by field; RequiredProperties passes the same array
        /// reference.
        /// </summary>
        public static RegisteredPreviewToolSettings Convert(this PreviewToolSettings.PersistedPreviewToolSettings settings)
        {
            return new RegisteredPreviewToolSettings(
                        settings.PreviewToolId, 
                        settings.PreviewToolName,
                        settings.PreviewToolDescription,
                        settings.AutoStartupCommand,
                        settings.PreviewPartIdRegex,
                        settings.RequiresWebPreviewBaseUrl,
                        settings.ContentComplexity.Convert(),
                        settings.RequiredProperties,
                        settings.Enabled,
                        settings.AutoStartup,
                        settings.AcceptFocusChangeEvents);
        }

        /// <summary>
        /// Maps by member rather than by number, so the two enums need not share underlying values;
        /// anything outside the two members throws.
        /// </summary>
        public static ContentComplexityLevel Convert(this PreviewToolSettings.ContentComplexityLevel contentComplexity)
        {
            switch (contentComplexity)
            {
                case PreviewToolSettings.ContentComplexityLevel.Minimal:
                    return ContentComplexityLevel.Minimal;
                case PreviewToolSettings.ContentComplexityLevel.PlainWithInterpretedFormatting:
                    return ContentComplexityLevel.PlainWithInterpretedFormatting;
                default:
                    throw new Exception("Unexpected case.");
            }
        }

        /// <summary>
        /// Counterpart of the first Convert; a round trip through both keeps every field, with the
        /// enum mapped by member name.
        /// </summary>
        public static PreviewToolSettings.PersistedPreviewToolSettings Convert(this RegisteredPreviewToolSettings settings)
        {
            return new PreviewToolSettings.PersistedPreviewToolSettings
            {
                PreviewToolId = settings.PreviewToolId,
                PreviewToolName = settings.PreviewToolName,
                PreviewToolDescription = settings.PreviewToolDescription,
                AutoStartupCommand = settings.AutoStartupCommand,
                PreviewPartIdRegex = settings.PreviewPartIdRegex,
                RequiresWebPreviewBaseUrl = settings.RequiresWebPreviewBaseUrl,
                ContentComplexity = settings.ContentComplexity.Convert(),
                RequiredProperties = settings.RequiredProperties,
                Enabled = settings.Enabled,
                AutoStartup = settings.AutoStartup,
                AcceptFocusChangeEvents = settings.AcceptFocusChangeEvents
            };
        }

        /// <summary>
        /// Used by this Convert and by UpdatePreviewToolSettings; unknown values throw instead of
        /// being stored.
        /// </summary>
        public static PreviewToolSettings.ContentComplexityLevel Convert(this ContentComplexityLevel contentComplexity)
        {
            switch (contentComplexity)
            {
                case ContentComplexityLevel.Minimal:
                    return PreviewToolSettings.ContentComplexityLevel.Minimal;
                case ContentComplexityLevel.PlainWithInterpretedFormatting:
                    return PreviewToolSettings.ContentComplexityLevel.PlainWithInterpretedFormatting;
                default:
                    throw new Exception("Unexpected case.");
            }
        }
    }
}
