/*
 * Holds the legacy document records read during migration: per-document metadata and progress
 * counts, typed collections for looking them up by name, language or Guid, and the binary loader
 * for translation document data. LegacyTranslationDocument.DeserializeDataFromStream buffers the
 * input, tries one binder setting and then another, and stores the result in Data. The nested data
 * class then rebuilds its DocVersion from a byte array once deserialization finishes.
 * LegacyTranslationDocInfo and LegacyTranslationViewInfo extend LegacyDocumentInfo, and their
 * collection lookups scan linearly and return the first match. A static filter-name-to-type table,
 * shared by every LegacyTranslationDocInfo, decides which document type a record maps to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml.Serialization;
using System.Linq;

using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Migration.Document;

namespace RentaZo.Migration.Document
{
	/// <summary>
	/// Plain record of one document's assignment, deadline, handoff and progress data, with derived
	/// percentages; the document and view subclasses override its virtual flags.
	/// </summary>
	public class LegacyDocumentInfo
	{
		#region Member variables and properties

		/// <summary>
		/// Language pair in a shape XmlSerializer can write; it may be null, and TargetLangCode
		/// then yields null, as it also does when the pair has no Target.
		/// </summary>
		public __DocInfoLanguagePairForXmlSerialization documentLanguagePair;
		public string TargetLangCode { get { return (documentLanguagePair == null || documentLanguagePair.Target == null) ? null : documentLanguagePair.Target.ShortName; } }

		private string translatorName;
		private LegacyTimeStamp translatorDeadline;
		private LegacyDocHandoffDeliveryStatus translatorHoStatus;
		private string reviewer1Name;
		private LegacyTimeStamp reviewer1Deadline;
		private LegacyDocHandoffDeliveryStatus reviewer1HoStatus;
		private string reviewer2Name;
		private LegacyTimeStamp reviewer2Deadline;
		private LegacyDocHandoffDeliveryStatus reviewer2HoStatus;
		private LegacyTimeStamp deadline;
		private string lastModifierName = null;
		private LegacyTimeStamp lastChanged;
		private Guid documentGuid;
		protected bool isDeleted;

		/// <summary>
		/// Name of the user assigned to the Translator role (may be empty).
		/// </summary>
		public string TranslatorName
		{
			get { return translatorName; }
			set { translatorName = value; }
		}

		/// <summary>
		/// Deadline for the Translator role (may be void).
		/// </summary>
		public LegacyTimeStamp TranslatorDeadline
		{
			get { return translatorDeadline; }
			set { translatorDeadline = value; }
		}

		/// <summary>
		/// Delivery status for the Translator role (answered or not).
		/// </summary>
		public LegacyDocHandoffDeliveryStatus TranslatorHoStatus
		{
			get { return translatorHoStatus; }
			set { translatorHoStatus = value; }
		}

		/// <summary>
		/// Name of the user assigned to the Reviewer1 role (may be empty).
		/// </summary>
		public string Reviewer1Name
		{
			get { return reviewer1Name; }
			set { reviewer1Name = value; }
		}

		/// <summary>
		/// Deadline for the Reviewer1 role (may be void).
		/// </summary>
		public LegacyTimeStamp Reviewer1Deadline
		{
			get { return reviewer1Deadline; }
			set { reviewer1Deadline = value; }
		}

		/// <summary>
		/// Delivery status for the Reviewer1 role (answered or not).
		/// </summary>
		public LegacyDocHandoffDeliveryStatus Reviewer1HoStatus
		{
			get { return reviewer1HoStatus; }
			set { reviewer1HoStatus = value; }
		}

		/// <summary>
		/// Name of the user assigned to the Reviewer2 role (may be empty).
		/// </summary>
		public string Reviewer2Name
		{
			get { return reviewer2Name; }
			set { reviewer2Name = value; }
		}

		/// <summary>
		/// Deadline for the Reviewer2 role (may be void).
		/// </summary>
		public LegacyTimeStamp Reviewer2Deadline
		{
			get { return reviewer2Deadline; }
			set { reviewer2Deadline = value; }
		}

		/// <summary>
		/// Delivery status for the Reviewer2 role (answered or not).
		/// </summary>
		public LegacyDocHandoffDeliveryStatus Reviewer2HoStatus
		{
			get { return reviewer2HoStatus; }
			set { reviewer2HoStatus = value; }
		}

		/// <summary>
		/// Deadline for the active stage (may be void).
		/// </summary>
		public LegacyTimeStamp Deadline
		{
			get { return deadline; }
			set { deadline = value; }
		}

		/// <summary>
		/// Name of the user who last modified the document (if any).
		/// </summary>
		public string LastModifierName
		{
			get { return lastModifierName; }
			set { lastModifierName = value; }
		}

		/// <summary>
		/// Timestamp for the last modification of the document (if any).
		/// </summary>
		public LegacyTimeStamp LastChanged
		{
			get { return lastChanged; }
			set { lastChanged = value; }
		}

		/// <summary>
		/// Gets the document guid, which is related to the filename on disk.
		/// </summary>
		public Guid DocumentGuid
		{
			get { return documentGuid; }
			set { documentGuid = value; }
		}

		/// <summary>
		/// Format number of this record; every instance starts at 2 and nothing in this class
		/// changes it.
		/// </summary>
		public int Version = 2;
        #endregion

        #region constructors
        /// <summary>
        /// Starts each record as valid with zeroed total, completed and proofread counts; the
        /// locked counts keep their int default of zero, so every percentage is computable from the
        /// start.
        /// </summary>
        public LegacyDocumentInfo(Guid documentGuid)
		{
			valid = true;

			allSegmentCount = 0;
			allWordCount = 0;
			allCharCount = 0;
			completedSegmentCount = 0;
			completedWordCount = 0;
			completedCharCount = 0;
			proofreadSegmentCount = 0;
			proofreadWordCount = 0;
			proofreadCharCount = 0;

			this.documentGuid = documentGuid;
		}

		#endregion

		#region Property accessors
		public string DisplayName
		{
			get { return Name; }
		}

		private string name;
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		private string description;

		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}

		/// <summary>
		///  This property is here to protect against malformed documents caused by a converter bug.
		///  If a conversion was terminated violently, this property may remain false.
		///  The application won't use any document that fails this test.
		/// </summary>
		private bool valid;

		/// <summary>
		/// XmlSerializer skips this flag, so a record read back from XML keeps the value its
		/// constructor set, which is true.
		/// </summary>
		[XmlIgnore]
		public bool Valid { get { return valid; } set { valid = value; } }

		private int allSegmentCount;
		public int AllSegmentCount
		{
			get { return allSegmentCount; }
			set { allSegmentCount = value; }
		}
		private int allWordCount;
		public int AllWordCount
		{
			get { return allWordCount; }
			set { allWordCount = value; }
		}
		private int allCharCount;
		public int AllCharCount
		{
			get { return allCharCount; }
			set { allCharCount = value; }
		}

		private int completedSegmentCount;
		public int CompletedSegmentCount
		{
			get { return completedSegmentCount; }
			set { completedSegmentCount = value; }
		}
		private int completedWordCount;
		public int CompletedWordCount
		{
			get { return completedWordCount; }
			set { completedWordCount = value; }
		}
		private int completedCharCount;
		public int CompletedCharCount
		{
			get { return completedCharCount; }
			set { completedCharCount = value; }
		}

		private int proofreadSegmentCount;
		public int ProofreadSegmentCount
		{
			get { return proofreadSegmentCount; }
			set { proofreadSegmentCount = value; }
		}
		private int proofreadWordCount;
		public int ProofreadWordCount
		{
			get { return proofreadWordCount; }
			set { proofreadWordCount = value; }
		}
		private int proofreadCharCount;
		public int ProofreadCharCount
		{
			get { return proofreadCharCount; }
			set { proofreadCharCount = value; }
		}

		private int lockedSegmentCount;
		public int LockedSegmentCount
		{
			get { return lockedSegmentCount; }
			set { lockedSegmentCount = value; }
		}
		private int lockedWordCount;
		public int LockedWordCount
		{
			get { return lockedWordCount; }
			set { lockedWordCount = value; }
		}
		private int lockedCharCount;
		public int LockedCharCount
		{
			get { return lockedCharCount; }
			set { lockedCharCount = value; }
		}

		/// <summary>
		/// Completed share of the unlocked segments, in percent. It returns -1 when there are
		/// segments but no word or char totals, and 100 when nothing unlocked remains. Example: 10
		/// segments, 2 locked and 4 completed give 4 / 8 * 100 = 50.
		/// </summary>
		public double StatusPercentSegs
		{
			get
			{
				// The sanity test looks at the word and char totals even for the segment figure; a
				// record with zero segments and zero words passes it and falls through to the 100
				// case.
				if ((allWordCount == 0 || allCharCount == 0) && allSegmentCount != 0) return -1;
				if ((allSegmentCount - lockedSegmentCount) != 0)
					return ((double)completedSegmentCount / (double)(allSegmentCount - lockedSegmentCount)) * 100;
				else
					return 100;
			}
		}
		/// <summary>
		/// Same scheme over words: 200 words, 50 locked and 30 completed give 30 / 150 * 100 = 20.
		/// </summary>
		public double StatusPercentWords
		{
			get
			{
				if ((allWordCount == 0 || allCharCount == 0) && allSegmentCount != 0) return -1;
				if ((allWordCount - (lockedWordCount)) != 0)
					return ((double)completedWordCount / (double)(allWordCount - lockedWordCount)) * 100;
				else
					return 100;
			}
		}
		/// <summary>
		/// Same scheme over characters; a record whose characters are all locked reports 100.
		/// </summary>
		public double StatusPercentChars
		{
			get
			{
				if ((allWordCount == 0 || allCharCount == 0) && allSegmentCount != 0) return -1;
				if ((allCharCount - (lockedCharCount)) != 0)
					return ((double)completedCharCount / (double)(allCharCount - lockedCharCount)) * 100;
				else
					return 100;
			}
		}

		/// <summary>
		/// Proofread counterpart of StatusPercentSegs, dividing proofread rather than completed
		/// segments by the unlocked ones, with the same -1 and 100 cases.
		/// </summary>
		public double ProofreadStatusPercentSegs
		{
			get
			{
				if ((allWordCount == 0 || allCharCount == 0) && allSegmentCount != 0) return -1;
				if ((allSegmentCount - lockedSegmentCount) != 0)
					return ((double)proofreadSegmentCount / (double)(allSegmentCount - lockedSegmentCount)) * 100;
				else
					return 100;
			}
		}
		/// <summary>
		/// Proofread words over unlocked words, with the same -1 and 100 cases.
		/// </summary>
		public double ProofreadStatusPercentWords
		{
			get
			{
				if ((allWordCount == 0 || allCharCount == 0) && allSegmentCount != 0) return -1;
				if ((allWordCount - (lockedWordCount)) != 0)
					return ((double)proofreadWordCount / (double)(allWordCount - lockedWordCount)) * 100;
				else
					return 100;
			}
		}
		/// <summary>
		/// Proofread characters over unlocked characters, with the same -1 and 100 cases.
		/// </summary>
		public double ProofreadStatusPercentChars
		{
			get
			{
				if ((allWordCount == 0 || allCharCount == 0) && allSegmentCount != 0) return -1;
				if ((allCharCount - (lockedCharCount)) != 0)
					return ((double)proofreadCharCount / (double)(allCharCount - lockedCharCount)) * 100;
				else
					return 100;
			}
		}

		private string exportPath;
		public string ExportPath
		{
			get { return exportPath; }
			set { exportPath = value; }
		}

		/// <summary>
		/// Link to the loaded document; XmlSerializer leaves it out, so it is null after a record
		/// is read from XML until code sets it.
		/// </summary>
		[XmlIgnore]
		internal LegacyTranslationDocument Document = null;

		/// <summary>
		/// Base records never count as abstract and the setter discards the value;
		/// LegacyTranslationDocInfo overrides both so the value is stored.
		/// </summary>
		public virtual bool IsAbstractDocument
		{
			set { }
			get { return false; }
		}

		public virtual bool IsDeleted
		{
			get { return isDeleted; }
			set { isDeleted = value; }
		}

		/// <summary>
		/// LegacyTranslationDocInfo overrides this and derives the answer from its filter name.
		/// </summary>
		public virtual bool IsTransitDocument
		{
			get { return false; }
		}

		/// <summary>
		/// -1 is the starting value until an index is set.
		/// </summary>
		private int currentSegmentIndex = -1;
		public int CurrentSegmentIndex
		{
			get { return currentSegmentIndex; }
			set { currentSegmentIndex = value; }
		}

		#endregion

		/// <summary>
		/// Gets the TranslationDocument type.
		/// </summary>
		public static Type DocumentType
		{
			// Type.GetType with an assembly-qualified name returns null when that assembly cannot
			// be loaded, so callers may receive null here.
			get { return Type.GetType("RentaZo.Translation.TranslationDocument, RentaZo.Translation.GUI"); }
		}

		/// <summary>
		/// Base records always map to DocumentType; LegacyTranslationDocInfo picks a type by filter
		/// name instead.
		/// </summary>
		public virtual Type GetDocType()
		{
			return LegacyDocumentInfo.DocumentType;
		}

		/// <summary>
		/// Ugly, but seems necessary to serialize the documentLanguagePair property, as XmlSerializer can't serialize Language
		/// </summary>
		public class __DocInfoLanguagePairForXmlSerialization
		{
			public __DocInfoLang Source;
			public __DocInfoLang Target;
			/// <summary>
			/// Parameterless constructor lets XmlSerializer create the pair before filling its
			/// fields.
			/// </summary>
			public __DocInfoLanguagePairForXmlSerialization() { }
			/// <summary>
			/// Builds both sides from language codes; a null code gives a side whose ShortName is
			/// null, not a null side.
			/// </summary>
			public __DocInfoLanguagePairForXmlSerialization(string sourceLangCode, string targetLangCode)
			{
				Source = new __DocInfoLang(){ ShortName = sourceLangCode };
				Target = new __DocInfoLang(){ ShortName = targetLangCode };
			}
			public class __DocInfoLang
			{
				public string ShortName;
			}
		}

		/// <summary>
		/// Casts the raw role number to the role enum; an empty assigned name comes back as null,
		/// and any role other than the three known ones throws ApplicationException.
		/// </summary>
		public string GetAssignedUserForRole(ushort role)
		{
			switch ((LegacyCollaborativeTranslationRole)role)
			{
				case LegacyCollaborativeTranslationRole.Translator:
					return TranslatorName == "" ? null : TranslatorName;
				case LegacyCollaborativeTranslationRole.Reviewer1:
					return Reviewer1Name == "" ? null : Reviewer1Name;
				case LegacyCollaborativeTranslationRole.Reviewer2:
					return Reviewer2Name == "" ? null : Reviewer2Name;
				default:
					throw new ApplicationException("unexpected switch case");
			}
		}

		/// <summary>
		/// Same role dispatch as GetAssignedUserForRole, returning the stored status as it is.
		/// </summary>
		public LegacyDocHandoffDeliveryStatus GetHandoffStatusForRole(ushort role)
		{
			switch ((LegacyCollaborativeTranslationRole)role)
			{
				case LegacyCollaborativeTranslationRole.Translator:
					return TranslatorHoStatus;
				case LegacyCollaborativeTranslationRole.Reviewer1:
					return Reviewer1HoStatus;
				case LegacyCollaborativeTranslationRole.Reviewer2:
					return Reviewer2HoStatus;
				default:
					throw new ApplicationException("unexpected switch case");
			}
		}

		/// <summary>
		/// Writes the status into the field for the given role; unknown roles throw before anything
		/// changes.
		/// </summary>
		public void SetHandoffStatusForRole(ushort role, LegacyDocHandoffDeliveryStatus status)
		{
			switch ((LegacyCollaborativeTranslationRole)role)
			{
				case LegacyCollaborativeTranslationRole.Translator:
					TranslatorHoStatus = status;
					break;
				case LegacyCollaborativeTranslationRole.Reviewer1:
					Reviewer1HoStatus = status;
					break;
				case LegacyCollaborativeTranslationRole.Reviewer2:
					Reviewer2HoStatus = status;
					break;
				default:
					throw new ApplicationException("unexpected switch case");
			}
		}

		/// <summary>
		/// MemberwiseClone copies fields shallowly, so the clone shares the language pair object,
		/// the Document link and any other reference-typed values with the original.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}
    }


}

// a TranslationDoc is the data type of the translation document that is part of a project or a translation pair
namespace RentaZo.Migration.Document
{
    /// <summary>
    /// Wrapper around one LegacyTranslationDocData; the versioning and configuration properties
    /// read and write straight through to it, so Data must be set before they are used.
    /// </summary>
    internal class LegacyTranslationDocument
	{
		/// <summary>
		/// Gets a value indicating whether this instance has versioning.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance has versioning; otherwise, <c>false</c>.
		/// </value>
		public bool HasVersioning { get { return DocVersion != null; } }

		#region Document version handling

		/// <summary>
		/// Reads and writes DocVersion on the current data object; HasVersioning is true exactly
		/// when this is non-null.
		/// </summary>
		public LegacyMajorVersionInfo DocVersion { get { return data.DocVersion; } set { data.DocVersion = value; } }

		#endregion

		public RentaZo.Migration.Document.LegacyTranslationDocData Data { get { return data; } set { data = value; } }
		/// <summary>
		/// Second name for Data; both properties read and write the same field.
		/// </summary>
		public RentaZo.Migration.Document.LegacyTranslationDocData _data { get { return data; } set { data = value; } }
		protected RentaZo.Migration.Document.LegacyTranslationDocData data;

		/// <summary>
		/// This flag is normally off, indicating that when a string from a localizable XML format is imported,
		/// the match context calculation and search will involve the text content only, ignoring XML attributes.
		/// When on, the search will involve element names and attribute values, not text content.
		/// </summary>
		/// <remarks>This flag only affects the XML matching context, and has no effect on the rest of the
		/// alignment and import process.</remarks>
		public bool StringIDContext = false;

        public DocumentConverterConfigurationBase CommonConfiguration { get { return data.commonConfiguration; } set { data.commonConfiguration = value; } }

        /// <summary>
        /// Same backing field as CommonConfiguration, so setting either one changes both.
        /// </summary>
        public DocumentConverterConfigurationBase FilterConfigUsedDuringImport { get { return data.commonConfiguration; } set { data.commonConfiguration = value; } }

		/// <summary>
		/// Loads document data from a binary stream. The input is first copied into memory so it
		/// can be rewound and read a second time if the first attempt fails.
		/// </summary>
		public void DeserializeDataFromStream(Stream s)
		{
			using (MemoryStream memStr = new MemoryStream())
			{
				IOHelper.CopyStreamToStream(s, memStr);

				object obj;
				try
				{
					// try loading as a TranslationDoc
					memStr.Seek(0, SeekOrigin.Begin);
					// First attempt uses the binder with default settings; a MemberAccessException
					// sends control to the retry below.
					obj = new BinaryFormatter { Binder = new LegacyDocDataSerializationBinder() }.Deserialize(memStr);
				}
				catch (MemberAccessException)
				{
					// try loading as a TranslationDocView
					memStr.Seek(0, SeekOrigin.Begin);
					// Retry from the start of the buffer with the binder's TranslationDocView
					// switch on; any exception here propagates to the caller.
					obj = new BinaryFormatter { Binder = new LegacyDocDataSerializationBinder { TranslationDocView = true } }.Deserialize(memStr);
				}
				// The nested view-data type is tested first; it derives from the outer data type,
				// so the second test would also accept it. If the result is of neither type, Data
				// keeps its previous value.
				if (obj is LegacyTranslationDocument.LegacyTranslationDocData)
				{
					this.Data = (LegacyTranslationDocument.LegacyTranslationDocData)obj;
				}
				else if (obj is RentaZo.Migration.Document.LegacyTranslationDocData)
				{
					this.Data = (RentaZo.Migration.Document.LegacyTranslationDocData)obj;
				}

				// Runs after Data is replaced, so the hook acts on the freshly loaded object.
				data.OnDeserialized();
			}
		}

		/// <summary>
		/// View variant of the data class. It carries DocVersion as serialized bytes rather than as
		/// an object and turns it back into an object after binary deserialization.
		/// </summary>
		[Serializable]
		public class LegacyTranslationDocData: RentaZo.Migration.Document.LegacyTranslationDocData
		{
			/// <summary>
			/// This is a copy constructor for TranslationDoc to TranslationDocView conversion.
			/// </summary>
			public LegacyTranslationDocData(RentaZo.Migration.Document.LegacyTranslationDocData translationDocData)
				: base()
			{
				// Field values are assigned directly, not deep-copied, so any reference-typed ones
				// are shared with the source object afterwards.
				this.target = translationDocData._target;
				this.source = translationDocData._source;
				this.translationStatusCollection = translationDocData._translationStatusCollection;
				this.repetitionInsideDoc = translationDocData.repetitionInsideDoc;
				this.originalDocPath = translationDocData.originalDocPath;
				this.commonConfiguration = translationDocData.commonConfiguration;
				this.viewInfo = translationDocData.viewInfo;
                this.NoSplitJoin = translationDocData.NoSplitJoin;

				// handle DocVersion OnSerialized
				this.DocVersion = null;
				// DocVersion on this object stays null; a non-null source version is kept only as
				// its serialized bytes, which the OnDeserialized hook turns back into an object.
				if (translationDocData.DocVersion != null)
				{
					this.docVersionSerialized = SerializationHelper.SerializeToMemory(translationDocData.DocVersion, null).ToArray();
				}
				else
				{
					this.docVersionSerialized = null;
				}
			}

			/// <summary>
			/// Serialized form of DocVersion; null when there is no version, and cleared again once
			/// the version is restored.
			/// </summary>
			private byte[] docVersionSerialized;

			/// <summary>
			/// OnDeserialized runs after the formatter has filled every field, so the byte array is
			/// available here. Restoring DocVersion from it and then nulling the array leaves the
			/// object holding only the live version.
			/// </summary>
			[OnDeserialized]
			private void deserializationCompatibility(StreamingContext sc)
			{
				// handle DocVersion OnDeserialized
				if (docVersionSerialized != null)
				{
					DocVersion = (LegacyMajorVersionInfo)(SerializationHelper.DeserializeFromMemory(new MemoryStream(docVersionSerialized), null));
				}
				this.docVersionSerialized = null;
			}
		}
	}
}

// represents a set of formatted data that can be returned by plugin handling functions or used by the client to populate the tables
namespace RentaZo.Migration.Document
{
	/// <summary>
	/// A collection of all documents translated in the current translation view.
	/// </summary>
	[XmlType("TranslationInfoCollection")]
	public class LegacyTranslationInfoCollection : CollectionBase
	{
		/// <summary>
		/// Typed indexer over the base list; setting an entry goes through OnValidate and OnSet,
		/// which reject anything whose exact type is not LegacyTranslationDocInfo.
		/// </summary>
		public LegacyTranslationDocInfo this[ int index ]
		{
			get
			{
				return ( LegacyTranslationDocInfo ) List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		public LegacyTranslationDocInfo this[ string name, string lang ]
		{
			get
			{
				return GetTrDocInfoByNameAndLang( name, lang );
			}
		}

		public LegacyTranslationDocInfo this[ Guid id ]
		{
			get
			{
				return GetTrDocInfoByGuid( id );
			}
		}

		/// <summary>
		/// Linear scan returning the first entry whose name and target code both match exactly,
		/// case included; null when none does.
		/// </summary>
		public LegacyTranslationDocInfo GetTrDocInfoByNameAndLang( string name, string langIsoCode )
		{
			foreach ( LegacyTranslationDocInfo dinfo in List )
			{
				if (dinfo.Name == name && dinfo.TargetLangCode == langIsoCode)
				{
					return dinfo;
				}
			}
			return null;
		}

		/// <summary>
		/// First entry with the given Guid, or null; records built by the parameterless constructor
		/// carry Guid.Empty until it is set.
		/// </summary>
		public LegacyTranslationDocInfo GetTrDocInfoByGuid(Guid id)
		{
			foreach (LegacyTranslationDocInfo dinfo in List)
			{
				if (dinfo.DocumentGuid == id)
				{
					return dinfo;
				}
			}
			return null;
		}

        /// <summary>
        /// Casting to object makes the null test a reference comparison that bypasses any ==
        /// operator Language might define; a null language counts every entry.
        /// </summary>
        public int GetTranslationInfoCountForLang(Bridarix.Utils.Language lang)
        {
            return GetTranslationInfoCountForLang((object)lang == null ? null : lang.LangCode);
        }

        /// <summary>
        /// A null code counts all entries; otherwise only exact, case-sensitive matches count, so
        /// entries with codes x, y, x and the code x give 2.
        /// </summary>
        public int GetTranslationInfoCountForLang(string langCode)
        {
            int count = 0;
            foreach (LegacyTranslationDocInfo docI in this)
            {
                if (langCode == null || docI.TargetLangCode == langCode)
                    count++;
            }
            return count;
        }

		public int Add(LegacyTranslationDocInfo value)
		{
			return List.Add( value );
		}

		public int IndexOf(LegacyTranslationDocInfo value)
		{
			return List.IndexOf( value );
		}

		public void Insert(int index, LegacyTranslationDocInfo value)
		{
			List.Insert( index, value );
		}

		/// <summary>
		/// Checking first means removing an entry that is not present does nothing, whereas the
		/// CollectionBase list would throw for it.
		/// </summary>
		public void Remove(LegacyTranslationDocInfo value)
		{
			if ( List.Contains( value ) )
				List.Remove( value );
		}

		/// <summary>
		/// Lowercases both names with the invariant culture, so unlike the indexers this test
		/// ignores case; a null lang matches any language, and value must not be null.
		/// </summary>
		public bool Contains(string value, string lang)
		{
			value = value.ToLower( System.Globalization.CultureInfo.InvariantCulture );
			foreach (LegacyTranslationDocInfo dinfo in List)
			{
				if ( dinfo.Name.ToLower( System.Globalization.CultureInfo.InvariantCulture ) == value )
					if ( lang == null || dinfo.TargetLangCode == lang )
						return true;
			}
			return false;
		}

		/// <summary>
		/// Reports the first entry with the given Guid through the out parameters; on a miss both
		/// stay null.
		/// </summary>
		public bool Contains(Guid guid, out string name, out string langCode)
		{
			name = null;
			langCode = null;
			foreach (LegacyTranslationDocInfo dinfo in List)
			{
				if (dinfo.DocumentGuid.Equals(guid))
				{
					name = dinfo.Name;
					langCode = dinfo.TargetLangCode;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Case-insensitive name test across all languages; docName must not be null.
		/// </summary>
		public bool Contains(string docName)
		{
			docName = docName.ToLower(System.Globalization.CultureInfo.InvariantCulture);
			foreach (LegacyTranslationDocInfo dinfo in List)
			{
				if (dinfo.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture) == docName)
					return true;
			}
			return false;
		}

		/// <summary>
		/// The name matches ignoring case but the target code must match exactly; on a hit the out
		/// name keeps the entry's own spelling, and on a miss guid is Guid.Empty.
		/// </summary>
		public bool Contains(string docName, string targetLangCode, out Guid guid, out string name)
		{
			docName = docName.ToLower(System.Globalization.CultureInfo.InvariantCulture);
			name = null;
			guid = Guid.Empty;
			foreach (LegacyTranslationDocInfo dinfo in List)
			{
				if (dinfo.TargetLangCode == targetLangCode && dinfo.Name.ToLower(System.Globalization.CultureInfo.InvariantCulture) == docName)
				{
					name = dinfo.Name;
					guid = dinfo.DocumentGuid;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// These hooks compare exact runtime types, so subclasses of LegacyTranslationDocInfo are
		/// rejected as well.
		/// </summary>
		protected override void OnInsert(int index, object value)
		{
			if ( value.GetType() != typeof( LegacyTranslationDocInfo ) )
				throw new ArgumentException( "value must be of type TranslationDocInfo.",
					"value");
		}

		protected override void OnRemove(int index, object value)
		{
			if ( value.GetType() != typeof( LegacyTranslationDocInfo ) )
				throw new ArgumentException( "value must be of type TranslationDocInfo.",
					"value");
		}

		protected override void OnSet(int index, object oldValue, object newValue)
		{
			if ( newValue.GetType() != typeof( LegacyTranslationDocInfo ) )
				throw new ArgumentException( "value must be of type TranslationDocInfo.",
					"newValue");
		}

		/// <summary>
		/// CollectionBase calls OnValidate before inserting, removing or setting, so this check
		/// runs ahead of the specific hooks.
		/// </summary>
		protected override void OnValidate(object value)
		{
			if ( value.GetType() != typeof( LegacyTranslationDocInfo ) )
				throw new ArgumentException( "value must be of type TranslationDocInfo.",
					"value");
		}

		/// <summary>
		/// Being an iterator, the method checks langCode only when enumeration starts, not when it
		/// is called; null and empty codes both throw at that point.
		/// </summary>
		public IEnumerable<LegacyTranslationDocInfo> FilterForTargetLang(string langCode)
		{
			if (String.IsNullOrEmpty(langCode))
			{
				throw new ArgumentNullException("langCode");
			}

			foreach (LegacyTranslationDocInfo item in this)
			{
				if (item.TargetLangCode == langCode)
				{
					yield return item;
				}
			}
		}

	}
}

// documentinfos are not used in tm memoqs, these are only migration classes not to be used in runtime code!!!
namespace RentaZo.Migration.Document
{
	/// <summary>
	/// A collection of all documents openable in the current translation view.
	/// This includes translation documents that are not related to the current
	/// translation view, but e.g. are part of the current project.
	/// </summary>
	[XmlType(TypeName = "TranslationDocInfo")]
	public class LegacyTranslationDocInfo : LegacyDocumentInfo
	{
		private string sourceFilePath;
		bool isAbstractDocument;

		private string filterName;

		/// <summary>
		/// Passes Guid.Empty to the base, so DocumentGuid stays empty until it is set.
		/// </summary>
		public LegacyTranslationDocInfo() : base(Guid.Empty) { }

		public string SourceFilePath
		{
			set { sourceFilePath = value; }
			get { return sourceFilePath; }
		}

		public string FilterName
		{
			get { return filterName; }
			set { filterName = value; }
		}

		public override bool IsAbstractDocument
		{
			get { return isAbstractDocument; }
			set { isAbstractDocument = value; }
		}

		/// <summary>
		/// True only when the filter name equals one fixed converter name exactly, case included.
		/// </summary>
		public override bool IsTransitDocument
		{
			get { return filterName == "RentaZo.DocConverters.StarTransit.TransitConverter"; }
		}

		byte translationDocumentType;
		public byte TranslationDocumentType
		{
			get { return translationDocumentType; }
			set { translationDocumentType = value; }
		}

		/// <summary>
		/// Static table shared by every instance; entries are only ever added through
		/// AddFilterNameToDocTypeMapping, never removed.
		/// </summary>
		private static Dictionary<string, Type> filterNameToDocTypeMapping = new Dictionary<string, Type>();

		/// <summary>
		/// Falls back to DocumentType when the filter name is null or unmapped, so the result can
		/// be null only through that fallback or a null type that was registered.
		/// </summary>
		public static Type GetDocTypeForFilterName(string filterName)
		{
			Type result;
			if (filterName == null || !filterNameToDocTypeMapping.TryGetValue(filterName, out result))
				result = DocumentType;
			return result;
		}

		/// <summary>
		/// Dictionary.Add throws on a duplicate or null filter name, so each name can be registered
		/// only once.
		/// </summary>
		public static void AddFilterNameToDocTypeMapping(string filterName, Type docType)
		{
			filterNameToDocTypeMapping.Add(filterName, docType);
		}

		public override Type GetDocType()
		{
			return GetDocTypeForFilterName(filterName);
		}

		LegacyDocumentStatus docStatus;
		internal LegacyDocumentStatus DocumentStatus
		{
			get { return docStatus; }
			set { docStatus = value; }
		}

		/// <summary>
		/// Read from the resource manager once, when the type is initialized.
		/// </summary>
		public static readonly string LocalizedMultipleUserName = RentaZoResourceManager.Instance.GetString("MultipleUserAssignment.UserName");

		byte workflowStatus;
		public byte WorkflowStatus
		{
			get { return workflowStatus; }
			set { workflowStatus = value; }
		}

		bool isHandoffDocument;
		public bool IsHandoffDocument
		{
			get { return isHandoffDocument; }
			set { isHandoffDocument = value; }
		}

		bool synchronizationInProgress;
		public bool SynchronizationInProgress
		{
			get { return synchronizationInProgress; }
			set { synchronizationInProgress = value; }
		}

		#region Target->Source translation version support

		/// <summary>
		/// -1 is the starting value for both numbers until they are set.
		/// </summary>
		int majorVersion = -1;
		int minorVersion = -1;

		public int MajorVersion
		{
			get { return this.majorVersion; }
			set { this.majorVersion = value; }
		}

		public int MinorVersion
		{
			get { return this.minorVersion; }
			set { this.minorVersion = value; }
		}
		#endregion

		/// <summary>
		/// Derived from TranslationDocumentType; setting true stores the online value, while
		/// setting false leaves the current type unchanged.
		/// </summary>
		public bool IsOnlineDocument
		{
			get { return this.TranslationDocumentType == (byte)LegacyTranslationDocumentType.Online; }
			set { if (value) this.TranslationDocumentType = (byte)LegacyTranslationDocumentType.Online; }
		}

		/// <summary>
		/// The completed share of the segments in percent, as the bilingual package's record carries it (written
		/// from 120's BiLingExporter, which fills this record for the package).
		/// </summary>
		public double StatusPercent { get; set; }
	}
}

// this class is a data type representing compressed view of a Translation View or Translation Pair
namespace RentaZo.Migration.Document
{
	/// <summary>
	/// A collection of all translation view openable by the current user.
	/// </summary>
	[XmlType( TypeName = "TranslationViewInfo")]
	public class LegacyTranslationViewInfo : LegacyDocumentInfo
	{
		/// <summary>
		/// Public list filled by callers; both constructors start it empty.
		/// </summary>
		public List<string> sourceDocumentNames;

		#region Constructors

		/// <summary>
		/// Parameterless path names the view "View" and gives it an empty Guid.
		/// </summary>
		private LegacyTranslationViewInfo() : this( "View", Guid.Empty )
		{ }

		public LegacyTranslationViewInfo(string name, Guid documentGuid) : base(documentGuid)
		{
			Name = name;
			sourceDocumentNames = new List<string>();
		}

		/// <summary>
		/// View records always report not deleted and the setter ignores the value, so the
		/// inherited isDeleted field is never read here.
		/// </summary>
		public override bool IsDeleted
		{
			get
			{
				return false;
			}
			set
			{
				
			}
		}

		#endregion
	}

	/// <summary>
	/// Collection of TranslationViewInfo.
	/// </summary>
	[XmlType(TypeName = "ViewInfoCollection")]
	public class LegacyViewInfoCollection : List<LegacyTranslationViewInfo>
	{
		public LegacyViewInfoCollection()
		   : base()
		{ }

		public LegacyViewInfoCollection(IEnumerable<LegacyTranslationViewInfo> collection)
			: base(collection)
		{ }

		public LegacyViewInfoCollection(int capacity)
			: base(capacity)
		{ }

		/// <summary>
		/// Exact, case-sensitive name test, unlike the case-insensitive one in
		/// LegacyTranslationInfoCollection.
		/// </summary>
		public bool Contains(string name)
		{
			foreach (LegacyTranslationViewInfo tvi in this)
			{
				if (tvi.Name == name)
				{
					return true;
				}
			}
			return false;
		}

		public bool Contains(Guid guid, out string name, out string langCode)
		{
			name = null;
			langCode = null;
			foreach (LegacyTranslationViewInfo dinfo in this)
			{
				if (dinfo.DocumentGuid.Equals(guid))
				{
					name = dinfo.Name;
					langCode = dinfo.TargetLangCode;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Name and code must both match exactly; on a miss guid is Guid.Empty and name is null.
		/// </summary>
		public bool Contains(string docName, string targetLangCode, out Guid guid, out string name)
		{
			name = null;
			guid = Guid.Empty;
			foreach (LegacyTranslationViewInfo dinfo in this)
			{
				if (dinfo.TargetLangCode == targetLangCode && dinfo.Name == docName)
				{
					name = dinfo.Name;
					guid = dinfo.DocumentGuid;
					return true;
				}
			}
			return false;
		}

		public LegacyTranslationViewInfo this[string name, string lang]
		{
			get
			{
				return GetTrViewInfoByNameAndLang(name, lang);
			}
		}

		/// <summary>
		/// Linear scan for the first view with the given Guid; null when none matches.
		/// </summary>
		public LegacyTranslationViewInfo this[Guid id]
		{
			get
			{
				foreach (LegacyTranslationViewInfo documentInfo in this)
				{
					if (documentInfo.DocumentGuid == id)
						return documentInfo;
				}
				return null;
			}
		}

		/// <summary>
		/// First view matching both the name and the target code exactly, or null.
		/// </summary>
		public LegacyTranslationViewInfo GetTrViewInfoByNameAndLang(string name, string langIsoCode)
		{
			foreach (LegacyTranslationViewInfo tvi in this)
			{
				if (tvi.Name == name && tvi.TargetLangCode == langIsoCode)
				{
					return tvi;
				}
			}
			return null;
		}

	}
}
