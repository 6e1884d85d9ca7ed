using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using System;

namespace RentaZo.TranslationMemory.Common
{
    /// <summary>
    /// HrInfo descendant for translation memories. Stores optional meta-information about a TM such as
    /// guid, version, directory, name, description, author, client id, project id, default domain and subject, 
    /// contributed by the HrInfo; and also the TM's main language direction, entry number, and settings that
    /// modify the way the TM works.
    /// </summary>
    public class TMInfo : HrInfo
    {
        public readonly LangCodePair LangCodePair;
        public readonly int EntryNumber;
        /// <summary>
        /// Defaults matter only for readers; every constructor assigns these fields.
        /// </summary>
        public readonly bool UseContext = true;
        public readonly bool IceSpice;
        public readonly bool AllowReverseLookup = true;
        public readonly bool AllowMultipleTranslations;
        public readonly bool StoreDocumentName = true;
        public readonly bool StoreFullPath;
        public readonly DateTime LastModified = DateTime.MinValue;
        public readonly DateTime LastUsed = DateTime.MinValue;
        public TMEngineType TMEngineType;
        public DBSchemaState DBSchemaState;

        /// <summary>
        /// Flag numbers shared by save and load; 1 to 6 appear inline and must not collide with
        /// these.
        /// </summary>
        private const int StoreFullPathFlag = 7;
        private const int TMEngineTypeFlag = 8;
        private const int DBSchemaStateFlag = 9;
        /// <summary>
        /// Creates a new TMInfo instance.
        /// </summary>
        /// <param name="guid">Guid of the TM.</param>
        /// <param name="version">Version info (as assembly version).</param>
        /// <param name="directory">Directory where the TM is on the server.</param>
        /// <param name="name">The name of the TM. displayed to the user in the UI</param>
        /// <param name="description">Description of the TM</param>
        /// <param name="authorInfo">The author of the TM.</param>
        /// <param name="clientId">The id of the client which the TM is asigned to.</param>
        /// <param name="projectId">The id of the project which the TM is asigned to.</param>
        /// <param name="defaultDomain">The default domain for entries.</param>
        /// <param name="defaultSubject">The default subject for entries.</param>
        /// <param name="isReadOnly">Is the TM readonly?</param>
        /// <param name="isIntact">Is the TM file intact?</param>
        /// <param name="langCodePair">The main language direction of the TM</param>
        /// <param name="entryNumber">Number of entries in the TM.</param>
        /// <param name="useContext">Whether the TM stores and uses context information.</param>
        /// <param name="iceSpice">Whether the TM stores and uses context information aggressively (this, however, forces the useContext flag on).</param>
        /// <param name="allowReverseLookup">Whether the TM is to be used for reverse lookup.</param>
        /// <param name="allowMultipleTranslations">Whether the TM supports multiple translations for an entry.</param>
        /// <param name="storeDocumentName">Whether the name of the document associated with entries should be stored.</param>
        /// <param name="storeFullPath">Whether the full path of the document associated with entries should be stored.</param>
        /// <param name="lastModified">Timestamp of the last modification.</param>
        public TMInfo(Guid guid, int version, string directory, string name, string description, string authorInfo,
                      string clientId, string projectId, string defaultDomain, string defaultSubject, bool isReadOnly, bool isIntact,
                      LangCodePair langCodePair, int entryNumber, bool useContext, bool iceSpice, bool allowReverseLookup, bool allowMultipleTranslations,
                      bool storeDocumentName, bool storeFullPath, DateTime lastModified, DateTime lastUsed, TMEngineType tmEngineType, DBSchemaState dbSchemaState)
            : base(guid, version, directory, name, description, authorInfo, clientId, projectId, defaultDomain, defaultSubject,
                   isReadOnly, isIntact)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            this.LangCodePair = langCodePair;
            this.EntryNumber = entryNumber;
            // IceSpice forces UseContext on, e.g. useContext false with iceSpice true gives both
            // true.
            this.UseContext = useContext || iceSpice;
            this.IceSpice = iceSpice;
            this.AllowReverseLookup = allowReverseLookup;
            this.AllowMultipleTranslations = allowMultipleTranslations;
            this.StoreDocumentName = storeDocumentName;
            this.StoreFullPath = storeFullPath;
            this.LastModified = lastModified;
            this.LastUsed = lastUsed;
            TMEngineType = tmEngineType;
            DBSchemaState = dbSchemaState;
        }

        /// <summary>
        /// The optimisation preference of the memory (227's TMService): the built engines apply none to new segments.
        /// </summary>
        public TMOptimizationPreference OptimizationPreference
        {
            get { return TMOptimizationPreference.None; }
        }

        public TMInfo(TMGlobalInfo info)
            : base(info.Guid, info.Version, info.Directory, info.Name, info.Description, info.AuthorInfo,
            	   info.ClientID, info.ProjectID, info.DefaultDomain, info.DefaultSubject, info.ReadOnly, info.IsIntact)
        {
            this.LangCodePair = info.LangCodePair;
            this.EntryNumber = info.EntryNumber;
            this.UseContext = info.UseContext;
            // Converse rule from global info: IceSpice is kept only if UseContext is set.
            this.IceSpice = info.IceSpice && info.UseContext;
            this.AllowReverseLookup = info.AllowReverseLookup;
            this.AllowMultipleTranslations = info.AllowMultipleTranslations;
            this.StoreDocumentName = info.StoreDocumentName;
            this.StoreFullPath = info.StoreFullPath;
            this.LastModified = info.LastModified;
            this.LastUsed = info.LastUsed;
            TMEngineType = info.TMEngineType;
            DBSchemaState = info.DBSchemaState;
        }

        public override string ToString()
        {
            return string.Format("{0}, LangCodePair: {1}, EntryNumber: {2}, UseContext: {3}, AllowReverseLookup: {4}, ",
                                 base.ToString(), this.LangCodePair, this.EntryNumber, this.UseContext, this.AllowReverseLookup) +
                   string.Format("AllowMultipleTranslations: {0}, StoreDocumentName: {1}, StoreFullPath: {2}, ",
                                 this.AllowMultipleTranslations, this.StoreDocumentName, this.StoreFullPath) +
                   string.Format("IceSpice: {0}, LastModified: {1}, LastUsed: {2}, ",
                                 this.IceSpice, this.LastModified, this.LastUsed) +
                   $"TMEngineType: {TMEngineType:F}, DBSchemaState: {DBSchemaState:F}";
        }

        public override bool MatchesCurrentVersion()
        {
           // Only format version 5 counts as current.
           return 5 == Version;
        }

        protected override void CompactSaveMembers(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, true);

            // Bit fields
            helper.SetFlag_Bool(this.UseContext, 1);
            helper.SetFlag_Bool(this.AllowReverseLookup, 2);
            helper.SetFlag_Bool(this.AllowMultipleTranslations, 3);
            helper.SetFlag_Bool(this.StoreDocumentName, 4);
            helper.SetFlag_ObjectIsNotNull(this.LangCodePair, 5);
            helper.SetFlag_Bool(this.IceSpice, 6);
            helper.SetFlag_Bool(this.StoreFullPath, 7);
            // Engine type and schema state are always written, so the flags only tell a reader
            // whether older data lacks them.
            helper.SetFlag(TMEngineTypeFlag);
            helper.SetFlag(DBSchemaStateFlag);

            helper.SaveFlags();

            if (this.LangCodePair != null)
            {
                buf.WriteString(this.LangCodePair.SourceLangCode);
                buf.WriteString(this.LangCodePair.TargetLangCode);
            }

            // Placeholder byte; the reader consumes it without using it.
            buf.WriteByte(0);

            buf.WriteInt(this.EntryNumber);
            // Everything from here is in a skippable region so readers that predate these fields
            // can jump past them.
            helper.StartSkipBytesRegion();

            buf.WriteDateTime(this.LastModified);
            buf.WriteDateTime(this.LastUsed);
            buf.WriteCompactNumber((int)TMEngineType);
            buf.WriteCompactNumber((int)DBSchemaState);
            helper.EndSkipBytesRegion();
        }

        public TMInfo(ByteBuffer buf)
            : base(buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);

            this.UseContext = helper.IsFlagSet(1);
            this.AllowReverseLookup = helper.IsFlagSet(2);
            this.AllowMultipleTranslations = helper.IsFlagSet(3);
            this.StoreDocumentName = helper.IsFlagSet(4);
            bool langPairIntact = helper.IsFlagSet(5);
            this.IceSpice = helper.IsFlagSet(6);
            // Flags 8 and 9 are read inside the skip region because they describe fields stored
            // there.
            this.StoreFullPath = helper.IsFlagSet(StoreFullPathFlag);

            if (langPairIntact)
            {
                this.LangCodePair = new LangCodePair(buf.ReadString(), buf.ReadString());
            }
            byte b = buf.ReadByte();
            this.EntryNumber = buf.ReadInt();

            // Without a skip region the dates stay DateTime.MinValue and engine type and schema
            // state keep their defaults.
            if (helper.GetSkipBytes())
            {
                this.LastModified = buf.ReadDateTime();
                this.LastUsed = buf.ReadDateTime();

                // backwards compatabiliy with old mtms
                if (helper.IsFlagSet(TMEngineTypeFlag))
                {
                    TMEngineType = (TMEngineType)buf.ReadCompactNumber();
                }

                if (helper.IsFlagSet(DBSchemaStateFlag))
                {
                    DBSchemaState = (DBSchemaState)buf.ReadCompactNumber();
                }

                helper.SkipToEndOfSkipRegion();
            }
        }
    }
}
