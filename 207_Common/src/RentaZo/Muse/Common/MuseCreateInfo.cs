/*
 * Describes muse resources, lookup hits, list filters and server request wrappers, and turns each
 * one into bytes and back through ByteBuffer and the compact serialization helper. Each type
 * writes a flag block first and then its fields in a fixed order. Its ByteBuffer constructor reads
 * them back in exactly that order, so a change to one side needs the same change on the other.
 * Optional fields are written only when their flag is set, and some trailing fields sit in a skip
 * region that readers check with GetSkipBytes. The server types nest these payloads:
 * ServerMuseCreateInfo carries a MuseCreateInfo, ServerMuseUpdateInfo a MuseUpdateInfo, and
 * ServerMuseLookupResult a jagged array of MuseHit.
 */
using System;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.CoreStructures;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.Muse.Common {

	public class MuseCreateInfo : HrCreateInfo {
		public readonly LangCodePair LangCodePair;

		/// <summary>
		/// Passes String.Empty and false to the base for the parameters this type doesn't expose.
		/// The name check runs only after the base constructor has already received the name.
		/// </summary>
		public MuseCreateInfo(string name, string description, string authorInfo, string clientId, string projectId, string defaultDomain, string defaultSubject, LangCodePair langCodePair) :
			base(String.Empty, name, description, authorInfo, clientId, projectId, defaultDomain, defaultSubject, false) {
			if (String.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
			this.LangCodePair = langCodePair;
		}

		/// <summary>
		/// Copies the descriptive fields of an existing MuseInfo, so a create request can be built
		/// from a known muse.
		/// </summary>
		public MuseCreateInfo(MuseInfo mi):
			this(mi.Name, mi.Description, mi.AuthorInfo, mi.ClientID, mi.ProjectID, mi.DefaultDomain, mi.DefaultSubject, mi.LangCodePair) {
		}
		
		#region ICompactSerializable Members

		/// <summary>
		/// Writes an empty flag block and then the source and target codes. The ByteBuffer
		/// constructor reads them in the same order, after the base part.
		/// </summary>
		protected override void CompactSaveMembers(ByteBuffer buf)
		{
			CompactSerializationHelper helper=new CompactSerializationHelper(buf, false, false);
			helper.SaveFlags();

			buf.WriteString(LangCodePair.SourceLangCode);
			buf.WriteString(LangCodePair.TargetLangCode);
		}

		/// <summary>
		/// The base reads its own fields from buf first, so this constructor starts exactly where
		/// CompactSaveMembers began writing.
		/// </summary>
		public MuseCreateInfo(ByteBuffer buf):
			base(buf) {
			CompactSerializationHelper helper=new CompactSerializationHelper(buf);

			// Argument evaluation runs left to right, so the first string read becomes the source
			// code and the second the target code, matching the write order.
			LangCodePair = new LangCodePair(buf.ReadString(), buf.ReadString());

			helper.GetSkipBytes_SkipToEndOfSkipRegion();
		}

		#endregion
	}

	/// <summary>
	/// Adds a numeric Code to the message. Code is -1 when no code is given, and it survives
	/// runtime serialization through the "Code" entry.
	/// </summary>
	[Serializable]
	public class MuseException: System.ApplicationException {
		public readonly int Code;

		public MuseException(string message) : base(message) {
			Code = -1;
		}

		public MuseException(string message, int code) : base(message) {
			Code = code;
		}

		// 134's MuseProjectManager wraps a local muse's lookup failure with its cause.
		public MuseException(string message, Exception innerException) : base(message, innerException) {
			Code = -1;
		}

		protected MuseException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) 
			: base(info, context) {
			// Reads the same key that GetObjectData writes; renaming it on one side only would
			// make deserialization throw.
			Code = info.GetInt32("Code");
		}

		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
			info.AddValue("Code", Code);
			base.GetObjectData(info, context);
		}
	}

	[Serializable]
	public class MuseExclusionException : MuseException {
		/// <summary>
		/// Always passes the fixed code 999 to the base, so callers can tell this exception apart
		/// by Code as well as by type.
		/// </summary>
		public MuseExclusionException(string message) : base(message, 999) { }

		protected MuseExclusionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
	}
}

namespace RentaZo.Muse.Common
{
	using System;
	using Bridarix.Utils.Serialization;
	using RentaZo.CoreStructures;
	using RentaZo.CoreStructures.Lookup;

	/// <summary>
	/// A single lookup hit with its text, hint, score and support. Its position in the segment can
	/// be corrected after creation through IPositionTransformableHit.
	/// </summary>
	public class MuseHit : ICompactSerializable, IPositionTransformableHit {
		public readonly string GeneratingText;
		public readonly string TranslationHint;
		public readonly int Score;
		public readonly int Support;
		/// <summary>
		/// Private setters let CorrectPositionRelatedData move the hit later, while the other
		/// fields stay readonly.
		/// </summary>
		public CharIndex StartPosInSegment { get; private set; }
		public int LengthInSegment { get; private set; }

		public MuseHit(string generatingText, string translationHint, int score, int support, CharIndex startPos, int length) {
			GeneratingText = generatingText;
			TranslationHint = translationHint;
			Score = score;
			Support = support;
			StartPosInSegment = startPos;
			LengthInSegment = length;
		}

		/// <summary>
		/// Builds the source text on every access from GeneratingText, turned into a segment.
		/// </summary>
		FormattedString IPositionTransformableHit.SourceText =>
			SegmentBuilder.CreateFromString(GeneratingText).FinalText;
		bool IPositionTransformableHit.CreatedInPlainTextPosition => true;
		/// <summary>
		/// Replaces the start and length with the given range; sourceText is not used.
		/// </summary>
		void IPositionTransformableHit.CorrectPositionRelatedData(CharRange range, Segment sourceText) {
			StartPosInSegment = range.Start;
			LengthInSegment = range.Length;
		}

		#region ICompactSerializable Members

		public void CompactSave(ByteBuffer buf) {
			// The second argument is true here, and the method opens a skip region below; the
			// types that pass false open none.
			CompactSerializationHelper helper = new CompactSerializationHelper(buf, true, false);
			helper.SaveFlags();
			buf.WriteString(GeneratingText);
			buf.WriteString(TranslationHint);
			buf.WriteInt(Score);
			buf.WriteInt(Support);
			// The position and length are written inside the skip region. A reader whose
			// GetSkipBytes returns false loads only the first four fields.
			helper.StartSkipBytesRegion();
			buf.WriteInt(StartPosInSegment.Value);
			buf.WriteInt(LengthInSegment);
			helper.EndSkipBytesRegion();
		}

		public MuseHit(ByteBuffer buf) {
			CompactSerializationHelper helper = new CompactSerializationHelper(buf);

			GeneratingText = buf.ReadString();
			TranslationHint = buf.ReadString();
			Score = buf.ReadInt();
			Support = buf.ReadInt();
			// Without the region, StartPosInSegment keeps its default value and LengthInSegment
			// stays 0.
			if (helper.GetSkipBytes()) {
				StartPosInSegment = (CharIndex)buf.ReadInt();
				LengthInSegment = buf.ReadInt();
				helper.SkipToEndOfSkipRegion(); // in case we have more in the future
			}
		}
		#endregion
	}
}

namespace RentaZo.Muse.Common {

	using System;
	using Language = RentaZo.Languages.Language;
	using Bridarix.Utils;
	using Bridarix.Utils.Serialization;
	using RentaZo.Common.ResFx;
	using RentaZo.Common.ResFx.Heavy;

	/// <summary>
	/// Describes a local or remote muse: its language pair, server, training sources and tuning
	/// values. It also exposes these to the resource framework through IResourceInfo.
	/// </summary>
	public class MuseInfo : HrInfo, IResourceInfo {
		public readonly String ServerUrl;
		public readonly LangCodePair LangCodePair;
		public readonly TrainingSource[] TrainingSources;
		public readonly int SensitivityValue;
		public readonly int PrecisionValue;
		/// <summary>
		/// The only mutable field. CopyPropertiesAfterUpdateFromEngine refreshes it, and it is
		/// stored as a flag bit rather than as data.
		/// </summary>
		public bool IsPublished;

		/// <summary>
		/// True only when at least one training source exists; the constructors turn null into an
		/// empty array.
		/// </summary>
		public bool IsTrained => TrainingSources!=null && TrainingSources.Length!=0;

		#region Constructors
		public MuseInfo(Guid guid, int version, string directory, string name, string description, string authorInfo, string clientId, string projectId, string defaultDomain,
			string defaultSubject, LangCodePair langCodePair, string serverUrl,
			int sensitivityValue = 0, int precisionValue = 0, TrainingSource[] trainingSources = null) : 
			base(guid, version, directory, name, description, authorInfo, clientId, projectId, defaultDomain, defaultSubject, false, true) {
			if (String.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
			LangCodePair = langCodePair;
			ServerUrl = serverUrl;
			// Turns null into an empty array, so IsTrained and the serializer see an empty array
			// instead of null.
			TrainingSources = trainingSources ?? new TrainingSource[0];
			SensitivityValue = sensitivityValue;
			PrecisionValue = precisionValue;
		}

		/// <summary>
		/// Always uses version 1, which MatchesCurrentVersion accepts, a new Guid, no description,
		/// and zero sensitivity and precision.
		/// </summary>
		public static MuseInfo CreateForNew(string url, string baseDir, string name, string author, string clientId = null, string projectId = null, string defaultDomain = null, 
										string defaultSubject = null, LangCodePair langCodePair = null) {
			return new MuseInfo(Guid.NewGuid(), 1, baseDir, name, null, author, clientId, projectId, defaultDomain, defaultSubject, langCodePair, url);
		}

		#endregion

		#region overrides of HrInfo fields

		public override string ToString() {
			return $"{base.ToString()}, LangCodePair: {LangCodePair}, Url: {ServerUrl ?? "local"}";
		}

		public override bool MatchesCurrentVersion() {
			return 1 == Version;
		}

		/// <summary>
		/// Copies only IsPublished, and does nothing when info is not a MuseInfo.
		/// </summary>
		public override void CopyPropertiesAfterUpdateFromEngine(HrInfo info) {
			var mi = info as MuseInfo;
			if (mi!=null) {
				IsPublished = mi.IsPublished;
			}
		}
		#endregion

		#region IResourceInfo Members

		/// <summary>
		/// A muse counts as local whenever ServerUrl is null or empty; the remote path sets it from
		/// the server URL.
		/// </summary>
		public bool IsLocal {
			get {
				return String.IsNullOrEmpty(ServerUrl);
			}
		}

		/// <summary>
		/// Returns this same instance rather than a new object.
		/// </summary>
		public IResourceInfo Clone() {
			return this;
		}

		public bool IsValid() {
			return MuseNameIsValid(Name);
		}

		Guid IResourceInfo.Guid {
			get {
				return this.Guid;
			}
		}

		bool IResourceInfo.IsReadonly {
			get {
				return IsReadOnly;
			}
		}

		string IResourceInfo.Path {
			get {
				return this.Directory;
			}
		}
		#endregion

		/// <summary>
		/// Accepts a name of at most 50 characters that IOHelper also accepts as a file name; for
		/// example, a 51-character name fails before IOHelper is called.
		/// </summary>
		public static Boolean MuseNameIsValid(string name) {
			return name.Length <= 50 && IOHelper.IsFilenameValid(name);
		}

		#region ICompactSerializable Members

		/// <summary>
		/// Flag identifiers within this type's own flag block. Saving and loading must use the same
		/// identifier for each field.
		/// </summary>
		private const int LangCodePairFlag = 1;
		private const int ServerUrlFlag = 2;
		private const int TrainingSourcesFlag = 3;
		private const int IsPublishedFlag = 4;
		/// <summary>
		/// The write order is: flags, the language pair if present, the URL if not empty, the
		/// training sources if any, then sensitivity and precision in a skip region.
		/// </summary>
		protected override void CompactSaveMembers(ByteBuffer buf) {
			CompactSerializationHelper helper=new CompactSerializationHelper(buf, true, false);
			helper.SetFlag_ObjectIsNotNull(LangCodePair, LangCodePairFlag);
			helper.SetFlag_StringIsNotNullOrEmpty(ServerUrl, ServerUrlFlag);
			// Uses the same test as IsTrained, so an empty array is written as just a cleared flag
			// and is read back as an empty array.
			helper.SetFlag_Bool(TrainingSources!=null && TrainingSources.Length!=0, TrainingSourcesFlag);
			helper.SetFlag_Bool(IsPublished, IsPublishedFlag);
			helper.SaveFlags();

			if (LangCodePair!=null) {
				buf.WriteString(LangCodePair.SourceLangCode);
				buf.WriteString(LangCodePair.TargetLangCode);
			}

			buf.WriteString_IfNotNullOrEmpty(ServerUrl);

			if (TrainingSources!=null && TrainingSources.Length!=0) {
				buf.CompactSaveArray(TrainingSources, false);
			}

			// Sensitivity and precision go into the skip region, so readers that don't expect them
			// can still load the fields before it.
			helper.StartSkipBytesRegion();
			buf.WriteInt(SensitivityValue);
			buf.WriteInt(PrecisionValue);
			helper.EndSkipBytesRegion();
		}

		/// <summary>
		/// Remote entries take their URL from the caller, which replaces any URL stored in the
		/// bytes.
		/// </summary>
		public static MuseInfo CreateForRemote(ByteBuffer buf, string serverUrl) {
			return new MuseInfo(buf, null, serverUrl);
		}

		public static MuseInfo CreateForLocal(ByteBuffer buf, string directory) {
			return new MuseInfo(buf, directory, null);
		}

		public MuseInfo(ByteBuffer buf, string directory):
			this(buf, directory, null) { }

		/// <summary>
		/// The base reads its part first, with the directory; the flag block of this type follows
		/// it in the stream.
		/// </summary>
		private MuseInfo(ByteBuffer buf, string directory, string serverUrl):
			base(buf, directory) {
			CompactSerializationHelper helper=new CompactSerializationHelper(buf);

			if (helper.IsFlagSet(LangCodePairFlag)) {
				LangCodePair = new LangCodePair(buf.ReadString(), buf.ReadString());
			}
			ServerUrl = helper.ReadStringOrEmpty_IfFlagSet(ServerUrlFlag);

			// A non-empty caller URL wins over the stored one. CreateForLocal passes null, so the
			// stored value is kept.
			if (!String.IsNullOrEmpty(serverUrl)) {
				ServerUrl = serverUrl;
			}

			TrainingSources = helper.IsFlagSet(TrainingSourcesFlag) ? buf.CreateAndCompactLoadArray(false, b => new TrainingSource(b)) : new TrainingSource[0];

			// Zero is the value used when the stream has no skip region, the same default the
			// normal constructor applies.
			SensitivityValue = PrecisionValue = 0;
			IsPublished = helper.IsFlagSet(IsPublishedFlag);
			if (helper.GetSkipBytes()) {
				SensitivityValue = buf.ReadInt();
				PrecisionValue = buf.ReadInt();
				helper.SkipToEndOfSkipRegion();
			}
		}

		#endregion

		/// <summary>
		/// One resource a muse is trained from, identified by type, id and name. It has an optional
		/// server URL.
		/// </summary>
		public class TrainingSource : ICompactSerializable {
			public readonly SourceTypes ResourceType;
			public readonly Guid ResourceId;
			public readonly string ResourceName;
			public readonly string Url; // Server url

			public enum SourceTypes : byte{
				TM,
				LiveDocs
			}

			/// <summary>
			/// The resource name is required; the URL may be empty and is then written only as a
			/// cleared flag.
			/// </summary>
			public TrainingSource(SourceTypes resourceType, Guid resourceId, string url, string resourceName) {
				if (String.IsNullOrEmpty(resourceName)) throw new ArgumentNullException("resourceName");
				ResourceType = resourceType;
				ResourceId = resourceId;
				Url = url;
				ResourceName = resourceName;
			}

			/// <summary>
			/// Writes flag 1 for the URL, then the type as one byte, the id, the name and the URL
			/// if set. The reading constructor follows this order.
			/// </summary>
			public void CompactSave(ByteBuffer buf) {
				CompactSerializationHelper helper=new CompactSerializationHelper(buf, false, false);
				helper.SetFlag_StringIsNotNullOrEmpty(Url, 1);
				helper.SaveFlags();
				buf.WriteByte((byte)ResourceType);
				buf.WriteGUID(ResourceId);
				buf.WriteString(ResourceName);
				buf.WriteString_IfNotNullOrEmpty(Url);
			}

			public TrainingSource(ByteBuffer buf) {
				CompactSerializationHelper helper=new CompactSerializationHelper(buf);

				ResourceType = (SourceTypes)buf.ReadByte();
				ResourceId = buf.ReadGUID();
				ResourceName = buf.ReadString();
				// Reads the URL only when flag 1 is set.
				Url = helper.ReadStringOrEmpty_IfFlagSet(1);

				helper.GetSkipBytes_SkipToEndOfSkipRegion();
			}
		}
	}

	/// <summary>
	/// Filter fields left empty, and IsPublished left false, don't restrict the result; each
	/// non-empty field must match.
	/// </summary>
	[Serializable]
	public class MuseListFilter {
		#region Properties
		public string Project = "";
		public string Domain = "";
		public string Client = "";
		public string Subject = "";
		public string Description = "";
		public bool IsPublished = false;
		public string SourceLangCode = ""; // using simple strings to avoid xml dependencies
		public string TargetLangCode = "";
		public bool LazyLanguageCheck = false; // only major language needs to match, e.g. an English->Indonesian tm+corpus can be added to an Indonesian training
		#endregion

		#region Constructors
		public MuseListFilter() { }

		/// <summary>
		/// Null arguments become empty strings, so Matches can test them with IsNullOrEmpty alone.
		/// </summary>
		public MuseListFilter(string project, string client, string domain, string subject, string description, bool isPublished, string sourceLangCode, string targetLangCode, bool lazyLanguageCheck = false) {
			Client = client ?? String.Empty;
			// Lowercased here because Matches compares it against lowercased names and
			// descriptions. A value set directly on the field must already be lowercase.
			Description = description?.ToLowerInvariant() ?? String.Empty;
			Domain = domain ?? String.Empty;
			Project = project ?? String.Empty;
			Subject = subject ?? String.Empty;
			SourceLangCode = sourceLangCode ?? String.Empty;
			TargetLangCode = targetLangCode ?? String.Empty;
			IsPublished = isPublished;
			LazyLanguageCheck = lazyLanguageCheck;
		}
		#endregion

		#region Matching
		public bool Matches(MuseInfo mi) {
			if (!string.IsNullOrEmpty(Project) && Project != mi.ProjectID) return false;
			if (!string.IsNullOrEmpty(Domain) && Domain != mi.DefaultDomain) return false;
			if (!string.IsNullOrEmpty(Client) && Client != mi.ClientID) return false;
			if (!string.IsNullOrEmpty(Subject) && Subject != mi.DefaultSubject) return false;
			// Keeps a muse when the text occurs in either its description or its name. For
			// example, "law" matches a muse named "Law-EN" even when its description lacks the
			// word.
			if (!string.IsNullOrEmpty(Description) && mi.Description.ToLowerInvariant().IndexOf(Description) < 0 && mi.Name.ToLowerInvariant().IndexOf(Description) < 0) return false;

			// A true filter keeps only published muses; false keeps both kinds.
			if (IsPublished && !mi.IsPublished) return false;

			// A muse without a language pair passes only when both language filters are empty,
			// because matchLanguage rejects an empty muse language.
			if (!matchLanguage(SourceLangCode, mi.LangCodePair?.SourceLangCode)) return false;
			if (!matchLanguage(TargetLangCode, mi.LangCodePair?.TargetLangCode)) return false;

			return true;

		}

		/// <summary>
		/// With LazyLanguageCheck false the codes must be equal strings; otherwise only their major
		/// languages are compared.
		/// </summary>
		private bool matchLanguage(string filterLanguage, string museLanguage) {
			if (String.IsNullOrEmpty(filterLanguage)) return true;
			if (String.IsNullOrEmpty(museLanguage)) return false;
			if (!LazyLanguageCheck) return filterLanguage == museLanguage;

			return Language.GetMajorLang(filterLanguage) == Language.GetMajorLang(museLanguage);
		}

		#endregion
	}
}

namespace RentaZo.Muse.Common {

	using Bridarix.Utils.Serialization;
	using RentaZo.Common.ResFx;
	using RentaZo.Common.ResFx.Heavy;
	using RentaZo.Muse.Common.ResourceConsole;
	using System;
	using System.Collections.Generic;
	using TrainingSource = MuseInfo.TrainingSource;

	/// <summary>
	/// Stores the global infos in the inherited globalInfos field as a MuseGlobalInfoCollection,
	/// and the property casts it back on read.
	/// </summary>
	public class MuseServerInfos : HeavyResourceServerInfos {
		public MuseServerInfos() {
			globalInfos = new MuseGlobalInfoCollection();
		}
		public MuseGlobalInfoCollection GlobalInfos {
			get { return (MuseGlobalInfoCollection)globalInfos; }
			set { globalInfos = value; }
		}
	}

	/// <summary>
	/// Carries changed descriptive fields, training sources and tuning values for an existing muse.
	/// </summary>
	public class MuseUpdateInfo : HrUpdateInfo, ICompactSerializable {
		public readonly TrainingSource[] TrainingSources;
		public readonly int SensitivityValue;
		public readonly int PrecisionValue;
		private const int TrainingSourcesFlag = 1;

		/// <summary>
		/// Unlike MuseInfo, a null trainingSources stays null here; saving treats null and empty
		/// the same way.
		/// </summary>
		public MuseUpdateInfo(string name, string description, string clientId, string projectId, string defaultDomain, string defaultSubject,
			int sensitivityValue = 0, int precisionValue = 0, TrainingSource[] trainingSources = null) : 
			base(name, description, clientId, projectId, defaultDomain, defaultSubject, false) {
			SensitivityValue = sensitivityValue;
			PrecisionValue = precisionValue;
			TrainingSources = trainingSources;
		}

		/// <summary>
		/// Builds one TM source for each selected TM, then one LiveDocs source for each selected
		/// corpus, in that order.
		/// </summary>
		public MuseUpdateInfo(string name, string description, string clientId, string projectId, string defaultDomain, string defaultSubject, Retrain.RetrainParams retrainParams):
			base(name, description, clientId, projectId, defaultDomain, defaultSubject, false) {
			var trainingSources = new List<TrainingSource>();
			foreach (var tm in retrainParams.SelectedTMs) {
				trainingSources.Add(new TrainingSource(TrainingSource.SourceTypes.TM, tm.Guid, tm.Url, tm.Name));
			}
			foreach (var live in retrainParams.SelectedCorpora) {
				trainingSources.Add(new TrainingSource(TrainingSource.SourceTypes.LiveDocs, live.Guid, live.Url, live.Name));
			}
			TrainingSources = trainingSources.ToArray();
			// Integer division: Precision 50 gives 2, and 74 also gives 2.
			PrecisionValue = retrainParams.Precision/25; // 0, 1, 2, 3 
			// MinSupportLevel 15 gives (15-5)/5 = 2; 5 gives 0.
			SensitivityValue = (retrainParams.MinSupportLevel-5)/5; // 0, 1, 2, 3, 4
		}

		public MuseUpdateInfo(MuseInfo info):
			this(info.Name, info.Description, info.ClientID, info.ProjectID, info.DefaultDomain, info.DefaultSubject, info.SensitivityValue, info.PrecisionValue, info.TrainingSources) { }

		#region ICompactSerializable Members

		/// <summary>
		/// Sensitivity and precision are always written; the sources follow only when the flag is
		/// set.
		/// </summary>
		protected override void CompactSaveMembers(ByteBuffer buf) {
			var helper = new CompactSerializationHelper(buf, false, false);
			helper.SetFlag_Bool(TrainingSources != null && TrainingSources.Length!=0, TrainingSourcesFlag);
			helper.SaveFlags();
			buf.WriteInt(SensitivityValue);
			buf.WriteInt(PrecisionValue);
			if (helper.IsFlagSet(TrainingSourcesFlag)) {
				buf.CompactSaveArray(TrainingSources, false);
			}
		}

		/// <summary>
		/// Null or empty sources on the sending side come back as an empty array here.
		/// </summary>
		public MuseUpdateInfo(ByteBuffer buf):
			base(buf) {
			var helper=new CompactSerializationHelper(buf);
			SensitivityValue = buf.ReadInt();
			PrecisionValue = buf.ReadInt();
			TrainingSources = helper.IsFlagSet(TrainingSourcesFlag) ? buf.CreateAndCompactLoadArray(false, b => new TrainingSource(b)) : new TrainingSource[0];
			helper.GetSkipBytes_SkipToEndOfSkipRegion();
		}

		/// <summary>
		/// Sends calls made through the interface to the base class's CompactSave.
		/// </summary>
		void ICompactSerializable.CompactSave(ByteBuffer oStream) {
			base.CompactSave(oStream);
		}
		#endregion
	}
}

namespace RentaZo.Muse.Common.Server
{
	using Bridarix.Utils.Serialization;
	using RentaZo.Common.Security;
	using RentaZo.CoreStructures;
	using System;
	using System.Collections.Generic;
	using LanguagePair = RentaZo.Common.LanguagePair;

	/// <summary>
	/// Pairs a required create request with optional permissions for sending to a server.
	/// </summary>
	public class ServerMuseCreateInfo : ICompactSerializable {
		public MuseCreateInfo CreateInfo;
		public IObjectPermissionDetailsCollection Permissions;

		public ServerMuseCreateInfo(MuseCreateInfo createInfo, IObjectPermissionDetailsCollection permissions) {
			if (createInfo==null) throw new ArgumentNullException("createInfo");
			CreateInfo = createInfo;
			Permissions = permissions;
		}

		#region Members
		private const int PermissionsFlag = 1;
		/// <summary>
		/// The flags come before the nested create info, and the permissions come last, only when
		/// present.
		/// </summary>
		public void CompactSave(ByteBuffer buf) {
			CompactSerializationHelper helper=new CompactSerializationHelper(buf, false, false);
			helper.SetFlag_ObjectIsNotNull(Permissions, PermissionsFlag);
			helper.SaveFlags();

			CreateInfo.CompactSave(buf);
			if (Permissions != null) buf.WriteBinary(Permissions);
		}

		/// <summary>
		/// The nested MuseCreateInfo reads its own base fields and flag block from the same buffer,
		/// before the permissions.
		/// </summary>
		public ServerMuseCreateInfo(ByteBuffer buf) {
			CompactSerializationHelper helper=new CompactSerializationHelper(buf);

			CreateInfo = new MuseCreateInfo(buf);
			Permissions = helper.ReadObjectOrNull_IfFlagSet<IObjectPermissionDetailsCollection>(PermissionsFlag);

			helper.GetSkipBytes_SkipToEndOfSkipRegion();
		}
		#endregion
	}

	/// <summary>
	/// A lookup request: one non-empty segment, at least one muse id and a language pair. The
	/// constructor rejects any other input with ArgumentNullException.
	/// </summary>
	public class ServerMuseLookupParams : ICompactSerializable {
		public Guid[] Muses { get; private set; }
		public LanguagePair LangPair { get; private set; }
		public Segment Segment { get; private set; }


		public ServerMuseLookupParams(Segment segment, Guid[] muses, LanguagePair langPair) {
			if (segment==null || segment.IsEmpty) throw new ArgumentNullException("segment");
			if (muses==null || muses.Length==0) throw new ArgumentNullException("muses");
			if (langPair==null) throw new ArgumentNullException("langPair");

			Segment = segment;
			Muses = muses;
			LangPair=langPair;
		}

		#region Compact Serializable
		/// <summary>
		/// Only the language codes of the pair are written; loading rebuilds the pair from those
		/// two strings.
		/// </summary>
		public void CompactSave(ByteBuffer buf) {
			CompactSerializationHelper helper=new CompactSerializationHelper(buf, false, false);
			helper.SaveFlags();
			Segment.CompactSave(buf);
			buf.CompactSaveArray(Muses);
			buf.WriteString(LangPair.Source.LangCode);
			buf.WriteString(LangPair.Target.LangCode);
		}

		public ServerMuseLookupParams(ByteBuffer buf) {
			CompactSerializationHelper helper=new CompactSerializationHelper(buf);

			Segment = buf.CreateAndCompactLoad(b => new Segment(b));
			Muses = buf.CreateAndCompactLoadArrayGuid();
			LangPair = new LanguagePair(buf.ReadString(), buf.ReadString());

			if (helper.GetSkipBytes()) helper.SkipToEndOfSkipRegion();
		}
		#endregion
	}

	/// <summary>
	/// Lookup output as a jagged array of hits plus any exceptions.
	/// </summary>
	public class ServerMuseLookupResult : ICompactSerializable {
		public MuseHit[][] Hits { get; private set; }
		public Exception[] Exceptions { get; private set; }

		public ServerMuseLookupResult(MuseHit[][] hits, Exception[] exceptions) {
			Hits = hits;
			Exceptions = exceptions;
		}

		#region Compact Serializable
		private const int HitsFlag = 1;
		private const int ExceptionsFlag = 2;
		/// <summary>
		/// Null and empty arrays both just clear their flag, so either one comes back as null after
		/// loading.
		/// </summary>
		public void CompactSave(ByteBuffer buf) {
			var helper = new CompactSerializationHelper(buf, false, false);
			helper.SetFlag_Bool(Hits!= null && Hits.Length != 0, HitsFlag);
			helper.SetFlag_Bool(Exceptions != null && Exceptions.Length != 0, ExceptionsFlag);
			helper.SaveFlags();
			if (helper.IsFlagSet(HitsFlag)) {
				// Writes nothing for a null inner array; the outer array is saved with true as its
				// second argument and the inner ones with false.
				Action<MuseHit[], ByteBuffer> del = (hit, b) => {
					if (hit!=null) b.CompactSaveArray(hit, false);
				};
				buf.CompactSaveArray(Hits, true, del);
			}
			if (helper.IsFlagSet(ExceptionsFlag)) {
				// Each exception is written as binary data and read back with
				// ReadBinary<Exception>.
				buf.CompactSaveArray(Exceptions, false, (e,b) => b.WriteBinary(e));
			}
		}

		public ServerMuseLookupResult(ByteBuffer buf) {
			CompactSerializationHelper helper=new CompactSerializationHelper(buf);

			// Reads with the same true and false arguments that CompactSave used for the outer and
			// inner arrays.
			if (helper.IsFlagSet(HitsFlag)) Hits = buf.CreateAndCompactLoadArray(true, bb => bb.CreateAndCompactLoadArray(false, b => new MuseHit(b)));
			if (helper.IsFlagSet(ExceptionsFlag)) Exceptions = buf.CreateAndCompactLoadArray(false, b => b.ReadBinary<Exception>());

			if (helper.GetSkipBytes()) helper.SkipToEndOfSkipRegion();
		}
		#endregion
	}

	/// <summary>
	/// Wraps a required MuseUpdateInfo with its own flag block, so the request has a field layout
	/// separate from the update info.
	/// </summary>
	public class ServerMuseUpdateInfo : ICompactSerializable {
		public readonly MuseUpdateInfo UpdateInfo;

		public ServerMuseUpdateInfo(MuseUpdateInfo updateInfo) {
			if (updateInfo == null) throw new ArgumentNullException("updateInfo");
			UpdateInfo = updateInfo;
		}

		#region ICompactSerializable
		/// <summary>
		/// Writes an empty flag block and then the whole update info.
		/// </summary>
		public void CompactSave(ByteBuffer buf) {
			CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);
			helper.SaveFlags();

			UpdateInfo.CompactSave(buf);
		}

		/// <summary>
		/// The wrapper's flag block is read first, then the update info, which reads its own flags.
		/// </summary>
		public ServerMuseUpdateInfo(ByteBuffer buf) {
			var helper = new CompactSerializationHelper(buf);

			UpdateInfo = new MuseUpdateInfo(buf);
			helper.GetSkipBytes_SkipToEndOfSkipRegion();
		}
		#endregion
	}
}
