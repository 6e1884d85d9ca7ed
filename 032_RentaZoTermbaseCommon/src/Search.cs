/*
 * Serializable data types passed between termbase lookup, MultiTerm examine and import, TBX
 * import, termbase creation and termbase filtering. Most are plain field holders filled by
 * constructors or setters. The import exception also carries an error code through binary
 * serialization by writing and reading it itself.
 */
using System;using System.Collections.Generic;using System.ServiceModel;using System.Runtime.Serialization;using System.Text;using System.Xml.Serialization;
using RentaZo.Common;using RentaZo.CoreStructures;using RentaZo.Security;
using RentaZo.Common.Job;using RentaZo.Common.Model;using RentaZo.Common.ResFx;using RentaZo.Activator;using RentaZo.Common.Security;
using Bridarix.Utils.Serialization;using Bridarix.Utils;

using System.Xml;
using System.Globalization;
using System.Linq;
using RentaZo.TBInterfaces.Taas;
using RentaZo.Common.WCFCommunication;
using System.Collections.Concurrent;
namespace RentaZo.Termbase.Common
{
	#region Lookup results
	[Serializable]
	public class SingleTBLookupResult
	{
		public Guid TBGuid;
		public string TBName;
		public bool IsReadOnlyTB;
		public TBTermExtract[] TermExtractList;
		public Int32 Permission;

		/// <summary>
		/// Copies Guid, Name and IsReadOnly out of tbInfo and snapshots the term list into an
		/// array, so later changes to the passed list don't show up here; a null tbInfo or
		/// termExtractList throws NullReferenceException.
		/// </summary>
		public SingleTBLookupResult(TBInfo tbInfo, List<TBTermExtract> termExtractList, Int32 permission)
		{
			TBGuid = tbInfo.Guid;
			TBName = tbInfo.Name;
			IsReadOnlyTB = tbInfo.IsReadOnly;
			TermExtractList = termExtractList.ToArray();
			Permission = permission;
		}
	}
    #endregion

    #region Multiple/Single Term Specific
    
    [Serializable]
    [JobResultType]
    public class MultiTermExamineResult
    {
        /// <summary>
        /// Readonly fixes only the reference; the dictionary starts empty and callers fill it per
        /// TBMetaScope.
        /// </summary>
        public readonly Dictionary<TBMetaScope, List<MappingField>> AllMetas;

        public MultiTermExamineResult()
        {
            AllMetas = new Dictionary<TBMetaScope, List<MappingField>>();
        }
    }

    [Serializable]
    public class MappingField
    {
        public readonly string FieldName;
        public readonly string MappedFieldName;
        public readonly List<string> PossibleFields;
        public readonly Dictionary<string, List<string>> PossibleValues;
        /// <summary>
        /// Stores the passed list and dictionary references as they are, without copying, so
        /// changes the caller makes to them afterwards show up in these fields.
        /// </summary>
        public MappingField(string fieldName, string mappedFieldName, List<string> possibleFields, 
            Dictionary<string, List<string>> possibleValues)
        {
            FieldName = fieldName;
            MappedFieldName = mappedFieldName;
            PossibleFields = possibleFields;
            PossibleValues = possibleValues;
        }
    }

    [Serializable]
    [JobResultType]
    public class MultiTermImportResult
    {
        public Exception Exception;
        public Guid LogFileId;
        public string LogFilePath;
        /// <summary>
        /// OptionalField lets results serialized without these fields still deserialize, leaving
        /// RemovedFilterNames null, TargetTBGuid Guid.Empty and HasWarning false.
        /// </summary>
        [OptionalField]
        public List<string> RemovedFilterNames;
        [OptionalField]
        public Guid TargetTBGuid;
        [OptionalField]
        public bool HasWarning;
    }

    [Serializable]
    public class MultiTermImportException : Exception
    {
        public MultiTermImportErrorCode ErrorCode;

        public MultiTermImportException(string message, Exception inner)
            : base(message, inner)
        {
            // This constructor takes no code argument, so the code falls back to Unspcified.
            this.ErrorCode = MultiTermImportErrorCode.Unspcified;
        }

        /// <summary>
        /// Only the code is set here; the message is left to the base Exception default.
        /// </summary>
        public MultiTermImportException(MultiTermImportErrorCode errorCode)
        {
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Deserialization constructor: reads the code stored by GetObjectData under the same
        /// "ErrorCode" key as an Int32 and casts it back to the enum, so the key name must stay in
        /// step with GetObjectData.
        /// </summary>
        protected MultiTermImportException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.ErrorCode = (MultiTermImportErrorCode)info.GetInt32("ErrorCode");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Exception serializes through GetObjectData, so without writing the code here as an
            // int before the base data, ErrorCode would not come back after deserialization.
            info.AddValue("ErrorCode", (int)this.ErrorCode);
            base.GetObjectData(info, context);
        }
    }

    [Serializable]
    public class TBCreateServerInfo
    {
        public TBGlobalInfo GlobalInfo;
        public IObjectPermissionDetailsCollection PermissionsToRestore;
        public TBMetaDefinitionData MetaDefinitions;
        public TBMetaData InitialTBCustomMetaValues;
        public Guid TBToClone;
        /// <summary>
        /// tbToClone defaults to Guid.Empty when the argument is omitted.
        /// </summary>
        public TBCreateServerInfo(TBGlobalInfo globalInfo, IObjectPermissionDetailsCollection permissionsToRestore, TBMetaDefinitionData metaDefinitions, TBMetaData initialTBCustomMetaValues, Guid tbToClone = default(Guid))
        {
            GlobalInfo = globalInfo;
            PermissionsToRestore = permissionsToRestore;
            MetaDefinitions = metaDefinitions;
            InitialTBCustomMetaValues = initialTBCustomMetaValues;
            TBToClone = tbToClone;
        }
    }

    [Serializable]
    [JobResultType]
    public partial class TBXImportResultInfo
    {
        private TBXImportResultType result;
        private bool containsAllWarnings;
        private List<string> warnings;
        private string errorMessage;
        private Guid logFileId;
        public TBXImportResultType Result
        {
            get { return result; }
            set { result = value; }
        }
        public bool ContainsAllWarnings
        {
            get { return containsAllWarnings; }
            set { containsAllWarnings = value; }
        }
        public List<string> Warnings
        {
            get { return warnings; }
            set { warnings = value; }
        }
        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
        public Guid LogFileId
        {
            get { return logFileId; }
            set { logFileId = value; }
        }
        public string LogFilePath;
        [OptionalField]
        public List<string> RemovedFilterNames;
    }

    [Serializable]
    public class TBXImportOptions
    {
        bool multitermImportMode;
        public bool MultitermImportMode
        {
            get { return multitermImportMode; }
            set { multitermImportMode = value; }
        }
        bool replaceUnderscoresInPicklists;
        public bool ReplaceUnderscoresInPicklists
        {
            get { return replaceUnderscoresInPicklists; }
            set { replaceUnderscoresInPicklists = value; }
        }
        CultureInfo uiCulture;
        public CultureInfo UICulture
        {
            get { return uiCulture; }
            set { uiCulture = value; }
        }
        CultureInfo culture;
        public CultureInfo Culture
        {
            get { return culture; }
            set { culture = value; }
        }

        /// <summary>
        /// Options serialized without this field deserialize with RemoveEntryAndTermLevelTopics
        /// false.
        /// </summary>
        [OptionalField]
        public bool RemoveEntryAndTermLevelTopics;
    }
    #endregion

    [Serializable]
    public class TBTermbaseFilterInfo
    {
        /// <summary>
        /// A new filter starts with OnlyPublished true and MinPermission without a value.
        /// </summary>
        public bool OnlyPublished = true;
        public TermbasePCR.Permissions? MinPermission = null;
    }
}
