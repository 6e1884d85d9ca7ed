/*
 * Keeps every translation memory's saved query-filter settings in one process-wide object, loaded
 * from an XML preferences file under the user's application data folder and written back whole on
 * each change. Instance creates that object on first use, from the file or empty when there is
 * none. GetSettings hands out clones and SetSettings stores clones, so callers never share the
 * stored objects. The nested SerTMFilter and SerTMFilterCondition types turn a TMFilter into
 * XML-friendly fields and flatten list operands into comma-joined strings. After loading,
 * SerTMFilter.Clone turns those fields back into live conditions.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Resources;
using Bridarix.Utils.Application;
using ExceptionHandler = RentaZo.Common.Application.ExceptionHandler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Text;

namespace RentaZo.TranslationMemory.Common
{
    public class TMAllQueryFilterSettings
    {
        /// <summary>
        /// Built once when the type initializes: the ApplicationData folder, then
        /// AppDefines.ClientAppDirName, then the file name, joined with backslashes.
        /// </summary>
        private static string configPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\" +
            AppDefines.ClientAppDirName + "\\Preferences-tmqueryfilter.xml";
        /// <summary>
        /// load sets this for the span of deserialization, and while it is true Save returns
        /// without writing.
        /// </summary>
        private static bool justBeingInitialised = false;

        /// <summary>
        /// Serializable snapshot of a TMFilter. FilterType, Conditions and Penalty are public
        /// fields, so they go into the XML. OriginalConditions is excluded, so after loading it is
        /// null until Clone rebuilds it.
        /// </summary>
        public class SerTMFilter
        {
            public TMFilterTypes FilterType;
            public List<SerTMFilterCondition> Conditions;
            public Int32 Penalty;
            [XmlIgnore]
            public List<TMFilterCondition> OriginalConditions { get; private set; }

            /// <summary>
            /// Needed by the XML deserializer, which creates the object empty and then fills its
            /// fields from the file.
            /// </summary>
            public SerTMFilter() { }

            public SerTMFilter(TMFilter filter)
            {
                // FilterType and Penalty come from a clone of the filter, while the serialized
                // conditions and OriginalConditions come from the passed filter itself.
                // OriginalConditions keeps a reference to that filter's list rather than a copy.
                TMFilter converted = filter == null ? null : filter.Clone();
                this.FilterType = converted.FilterType;
                this.Conditions = new List<SerTMFilterCondition>();
                foreach (var condition in filter.Conditions)
                {
                    this.Conditions.Add(new SerTMFilterCondition(condition));
                }
                this.OriginalConditions = filter.Conditions;
                this.Penalty = converted.Penalty;
            }

            public SerTMFilter Clone()
            {
                // A snapshot without a conditions list clones to null, and
                // TMQueryFilterSettings.Clone passes that on as no custom filter.
                if (this.Conditions == null)
                {
                    return null;
                }
                // Live conditions are rebuilt from the serialized ones only when none are cached,
                // as after loading from XML. The result is cached on this object, so later calls
                // reuse it.
                if (OriginalConditions == null)
                {
                    this.OriginalConditions = new List<TMFilterCondition>();
                    foreach (var condition in this.Conditions)
                    {
                        object op1 = condition.Operand1;
                        object op2 = condition.Operand2;
                        // Only pick-list conditions get their comma-joined operands split back
                        // into lists. For example "de,fr" becomes a List<string> holding "de" and
                        // "fr", while other operands pass through as loaded.
                        if (condition.PropertyType == TMPropertyTypes.PickListSingle || condition.PropertyType == TMPropertyTypes.PickListMultiple)
                        {
                            if (condition.Operand1 != null)
                            {
                                op1 = (condition.Operand1 as string).Split(',').ToList<string>();
                            }
                            if (condition.Operand2 != null)
                            {
                                op2 = (condition.Operand2 as string).Split(',').ToList<string>();
                            }
                        }
                        this.OriginalConditions.Add(new TMFilterCondition(condition.PropertyType, condition.PropertyName, condition.Operator, op1, op2));
                    }
                }
                // The result is built from a cloned TMFilter. FilterType and Penalty are then
                // copied from this snapshot, overriding whatever that TMFilter carries.
                TMFilter newTMFilter = new TMFilter(this.OriginalConditions);
                SerTMFilter result = new SerTMFilter(newTMFilter.Clone());
                result.FilterType = this.FilterType;
                result.Penalty = this.Penalty;
                return result;
            }
        }

        /// <summary>
        /// XML form of one TMFilterCondition. Operands are object-typed, and any List&lt;string&gt;
        /// operand is stored as one comma-joined string.
        /// </summary>
        public class SerTMFilterCondition
        {
            public TMPropertyTypes PropertyType;
            public string PropertyName;
            public TMFilterOperators Operator;
            public object Operand1;
            public object Operand2;

            public SerTMFilterCondition() { }
            public SerTMFilterCondition(TMFilterCondition filterCondition)
            {
                this.PropertyName = filterCondition.PropertyName;
                this.PropertyType = filterCondition.PropertyType;
                this.Operator = filterCondition.Operator;
                // Each item is appended with a trailing comma and the last comma is then removed.
                // So ["a","b"] becomes "a,b", an empty list becomes an empty string, and Operand2
                // below is handled the same way.
                if (filterCondition.Operand1 is List<string>)
                {
                    var list = filterCondition.Operand1 as List<string>;
                    StringBuilder sb = new StringBuilder();
                    foreach (var x in list)
                    {
                        sb.Append(x + ",");
                    }
                    if(sb.Length > 0)
                    {
                        sb.Remove(sb.Length - 1, 1);
                    }
                    this.Operand1 = sb.ToString();
                }
                else
                {
                    this.Operand1 = filterCondition.Operand1;
                }
                if (filterCondition.Operand2 is List<string>)
                {
                    var list = filterCondition.Operand2 as List<string>;
                    StringBuilder sb = new StringBuilder();
                    foreach (var x in list)
                    {
                        sb.Append(x + ",");
                    }
                    if (sb.Length > 0)
                    {
                        sb.Remove(sb.Length - 1, 1);
                    }
                    this.Operand2 = sb.ToString();
                }
                else
                {
                    this.Operand2 = filterCondition.Operand2;
                }
            }

        }

        /// <summary>
        /// First makes sure the shared instance exists, as Instance does, then looks up this
        /// object's own dictionary. A stored entry comes back as a clone, so the caller's changes
        /// stay out of the store until SetSettings. An unknown guid yields fresh settings with
        /// every default.
        /// </summary>
        public TMQueryFilterSettings GetSettings(Guid TMGuid)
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
            if (AllFilterSettings.ContainsKey(TMGuid))
            {
                return AllFilterSettings[TMGuid].Clone();
            }
            return new TMQueryFilterSettings();
        }

        /// <summary>
        /// Stores a clone under the settings' TMGuid, replacing any earlier entry, then rewrites
        /// the whole preferences file.
        /// </summary>
        public void SetSettings(TMQueryFilterSettings settings)
        {
            if (AllFilterSettings.ContainsKey(settings.TMGuid))
            {
                AllFilterSettings[settings.TMGuid] = settings.Clone();
            }
            else
            {
                AllFilterSettings.Add(settings.TMGuid, settings.Clone());
            }
            Save();
        }

        /// <summary>
        /// Volatile, so the unlocked null check in Instance sees a fully assigned reference. The
        /// lock on syncRoot lets only one thread run createInstance.
        /// </summary>
        private static volatile TMAllQueryFilterSettings instance = null;
        private static readonly object syncRoot = new Object();
        public static TMAllQueryFilterSettings Instance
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
        /// load returns null when no file exists, and an empty store is used instead. Nothing is
        /// written to disk until the first Save.
        /// </summary>
        private static TMAllQueryFilterSettings createInstance()
        {
            TMAllQueryFilterSettings settings = load();
            if (settings == null)
            {
                settings = new TMAllQueryFilterSettings();
            }
            return settings;
        }

        /// <summary>
        /// Public, so the XML serializer writes and reads it, and keyed by translation memory guid.
        /// </summary>
        public RentaZo.Common.SerializableDictionary<Guid, TMQueryFilterSettings> AllFilterSettings = new RentaZo.Common.SerializableDictionary<Guid, TMQueryFilterSettings>();

        public TMAllQueryFilterSettings()
        {
        }

        /// <summary>
        /// In design mode an empty store is returned without touching the file system.
        /// </summary>
        private static TMAllQueryFilterSettings load()
        {
            if (RentaZo.Common.DesignHelper.IsDesigning())
            {
                return new TMAllQueryFilterSettings();
            }

            justBeingInitialised = true;
            TMAllQueryFilterSettings result = null;

            // if the file exists
            if (SafeSaveLoadFileStream.FileExists(configPath))
            {
                // deserialize the file
                result = (TMAllQueryFilterSettings)SerializationHelper.DeserializeXML(typeof(TMAllQueryFilterSettings), configPath);
            }

            justBeingInitialised = false;
            return result;
        }

        /// <summary>
        /// Skipped in design mode and while load is running. A failed write is not rethrown: it is
        /// wrapped with a resource message and passed to the application's exception handler.
        /// </summary>
        public void Save()
        {
            if (Bridarix.Utils.DesignHelper.IsDesigning()) return;

            if (justBeingInitialised) return;

            try
            {
                Bridarix.Utils.SerializationHelper.SerializeXML(this, configPath);
            }

            catch (Exception e)
            {
                string message = RentaZoResourceManager.Instance.GetString("Common.UserApplicationData.Save");

                RentazoAppException eae = new RentazoAppException(message, e);
                ExceptionHandler.Instance.ProcessException(eae, true);
            }
        }
    }
}
