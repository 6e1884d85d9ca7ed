using System;
using System.IO;
using System.Runtime.Serialization;
using Bridarix.Utils;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// Serializable information about a resource in rentaZo Server.
	/// </summary>
	[Serializable]
#pragma warning disable HeapAnalyzerExplicitNewObjectRule // Explicit new reference type allocation
	[System.Diagnostics.DebuggerDisplay("Guid = {Guid}, Name = {Name}, FileName = {FileName}, Status = {Status}")]
	public class ResourceInfo : IIdentifiableWithDescription, IResourceRef, IResourceInfo
	{
#pragma warning restore HeapAnalyzerExplicitNewObjectRule // Explicit new reference type allocation
		private Guid guid;
		private string name;
		private string description;
		private string directory;
		private string fileName;
		private bool isDefault;
		private RemoteResourceInfo remoteInfo;
		private bool isReadonly;
		private bool isPublished;
		private DateTime timeStamp;
		private Guid restrictedProjectId = Guid.Empty;
		private Guid masterResourceGuid = Guid.Empty;
		private OperationState operationState;
		/// <summary>Information about the last operation with the resource.</summary>
		private ResultInfo lastOperationResult = CreateDefaultLastOperationResultInfo();
		/// <summary>Creates an instance with empty fields. Used for [de]serialization.</summary>
		public ResourceInfo()
		{
		}
		/// <summary>Creates an instance with specified readonly and default values, but without the other properties.</summary>
		/// <param name="guid">Guid.</param>
		/// <param name="name">Name.</param>
		/// <param name="description">Description.</param>
		/// <param name="isReadonly">Is readonly flag.</param>
		/// <param name="isDefault">Is default flag.</param>
		public ResourceInfo(Guid guid, string name, string description, bool isReadonly, bool isDefault)
		{
			this.guid = guid;
			this.name = name;
			this.description = description;
			this.isReadonly = isReadonly;
			this.isDefault = isDefault;
		}
		/// <summary>Creates an instance with specified readonly and default values, but without the other properties.</summary>
		/// <param name="guid">Guid.</param>
		/// <param name="name">Name.</param>
		/// <param name="description">Description.</param>
		/// <param name="isReadonly">Is readonly flag.</param>
		/// <param name="isDefault">Is default flag.</param>
		/// <param name="directory">Directory where the resource file is stored on the client.</param>
		/// <param name="fileName">File name of the resource file downloaded from the server to the client.</param>
		/// <param name="operationState">State of the resource operation.</param>
		/// <param name="lastOperationResultInfo">Info about the last operation.</param>
		/// <param name="remoteInfo">Settings for running custom resource calls.</param>
		/// <param name="isPublished">Determines whether resource is published to TM and TB plugins.</param>
		/// <param name="timeStamp">Last write time.</param>
		public ResourceInfo(Guid guid, string name, string description, bool isReadonly, bool isDefault, string directory, string fileName, OperationState operationState, ResultInfo lastOperationResultInfo, RemoteResourceInfo remoteInfo, bool isPublished, DateTime timeStamp)
		{
			this.guid = guid;
			this.timeStamp = timeStamp;
			this.name = name;
			this.description = description;
			this.isReadonly = isReadonly;
			this.isDefault = isDefault;
			this.directory = directory;
			this.fileName = fileName;
			this.operationState = operationState;
			this.lastOperationResult = lastOperationResultInfo;
			// The remote settings are cloned so that later changes to the caller's object do not
			// reach this instance. The last operation result on the line above is stored as
			// passed, so both objects share it.
			this.remoteInfo = remoteInfo == null ? null : remoteInfo.Clone(); // we do the cloning to avoid the future modifications of the provided object
			this.isPublished = isPublished;
		}
		/// <summary>The guid of the resource.</summary>
		public Guid Guid
		{
			get { return guid; }
			set { guid = value; }
		}
		/// <summary>The name of the resource.</summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		/// <summary>The resource description.</summary>
		public string Description
		{
			get { return description; }
			set { description = value; }
		}
		/// <summary>The directory where the resource file is stored on thie client.</summary>
		public string Directory
		{
			get { return directory; }
			set { directory = value; }
		}
		/// <summary>The file name of the of the resource file downloaded from the server to the client.</summary>
		public string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}
		/// <summary>
		/// The path of the resource file downloaded from the server to the client.
		/// PathUrl should be used instead in most cases, because it works for remote resources as well.
		/// </summary>
		public string Path
		{
			// Combines directory and file name whether or not the resource is remote. A null
			// directory or file name makes Path.Combine throw.
			get { return System.IO.Path.Combine(directory, fileName); }
		}
		/// <summary>
		/// Absolute path (for local resource) or URL (for remote).
		/// </summary>
		public string PathUrl
		{
			get
			{
				// A resource counts as local exactly when it has no remote settings. Otherwise the
				// URL comes from those settings.
				if (IsLocal())
					return System.IO.Path.Combine(directory, fileName);
				else
					return remoteInfo.Url;
			}
		}
		/// <summary>
		/// GET Url for a remote resource.
		/// </summary>
		public string Url
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return remoteInfo != null ? remoteInfo.Url : null; }
		}
		/// <summary>Whether this is a default resource.</summary>
		public bool IsDefault
		{
			get { return isDefault; }
			set { isDefault = value; }
		}
		/// <summary>Settings for running custom resource calls.</summary>
		public RemoteResourceInfo RemoteInfo
		{
			get { return remoteInfo; }
			set { remoteInfo = value; }
		}
		/// <summary>Determines whether the user is allowed to modify the resource or not.</summary>
		public bool IsReadonly
		{
			get { return isReadonly; }
			set { isReadonly = value; }
		}
		/// <summary>Determines whether resource is published or not for TM and TB plugins.</summary>
		public bool IsPublished
		{
			get { return isPublished; }
			set { isPublished = value; }
		}
		/// <summary>Last write time.</summary>
		public DateTime TimeStamp
		{
			get { return timeStamp; }
			set { timeStamp = value; }
		}
		/// <summary>If it's not default guid then this resource is only used with this project, and it's automatically created and deleted.</summary>
		public Guid RestrictedProjectId
		{
			get { return restrictedProjectId; }
			set { restrictedProjectId = value; }
		}
		/// <summary>If it's not default guid then this temp resource was created from master resource.</summary>
		public Guid MasterResourceGuid
		{
			get { return masterResourceGuid; }
			set { masterResourceGuid = value; }
		}
		/// <summary>The state of the resource operation.</summary>
		public OperationState OperationState
		{
			get { return operationState; }
			set { operationState = value; }
		}
		/// <summary>Information about the last operation.</summary>
		public ResultInfo LastOperationResult
		{
			get { return lastOperationResult; }
			set { lastOperationResult = value; }
		}
		/// <summary>The validation defs for the resources.</summary>
		public static class ValidationDefs
		{
			/// <summary>Name of the resource can be at most this length.</summary>
			public const int MaxNameLen = 50;
			/// <summary>Description of the resource can be at most this length.</summary>
			public const int MaxDesciprionLen = 255;
		}
		/// <summary>
		/// Returns whether the name of the resource is too long or not.
		/// </summary>
		public bool IsTooLong()
		{
			// Throws when the name is null. A name of exactly 50 characters still passes.
			return name.Length > ValidationDefs.MaxNameLen;
		}
		/// <summary>
		/// Returns whether the name of the resource is valid or not.
		/// </summary>
		public bool IsNameValid()
		{
			return IOHelper.IsFilenameValid(name);
		}
		/// <summary>
		/// Returns whether the resource object is valid or not.
		/// </summary>
		public bool IsValid()
		{
			// The length check runs first, so a null name throws there before the file name check
			// is reached.
			return !IsTooLong() && IsNameValid();
		}
		/// <summary>Gets the key of the ResourceInfo which is needed to fetch the resource from the ResourceStore.</summary>
		public ResourceRef GetResourceKey()
		{
			return new ResourceRef(this);
		}
		/// <summary>Creates a result info object for the default last operation.</summary>
		public static ResultInfo CreateDefaultLastOperationResultInfo()
		{
			// This is the result used before any operation has run and after every
			// deserialization.
			return new ResultInfo(ResultStatus.Success,
				string.Empty, string.Empty);
		}
		/// <summary>
		/// Whether it's a local (on disk) resource or not (remote).
		/// </summary>
		public bool IsLocal()
		{
			return remoteInfo == null;
		}
		/// <summary>
		/// Whether the resource data is available on the client machine or not.
		/// </summary>
		public bool IsDataAvailable()
		{
			// A remote resource counts as available once a file name is set. A null or empty file
			// name means it is not available.
			return IsLocal() || !string.IsNullOrEmpty(FileName);
		}
		/// <summary>
		/// Whether the resource is restricted only to One project or not.
		/// </summary>
		public bool IsRestrictedToProject()
		{
			// An empty guid means the resource is not tied to any project.
			return restrictedProjectId != Guid.Empty;
		}
		/// <summary>Clones the instance to a new instance.</summary>
		/// <remarks>Useful for tests where a modified copy of a resource object is needed.</remarks>
		public virtual ResourceInfo Clone()
		{
			// Goes through the full constructor, so the remote settings are cloned again while the
			// last operation result stays shared with the source. The two guids are set afterwards
			// because that constructor does not take them.
			var clone = new ResourceInfo(guid, name, this.description, this.isReadonly, this.isDefault, this.directory, this.fileName, this.operationState, this.lastOperationResult, this.remoteInfo, this.isPublished, this.timeStamp)
			{
				masterResourceGuid = this.MasterResourceGuid,
				restrictedProjectId = this.RestrictedProjectId,
			};

			return clone;
		}
		/// <summary>Returns a simple text description for the current instance. Used for debugging and diagnostics.</summary>
		public override string ToString()
		{
			// This includes the description and paths but leaves out the published flag and the
			// last operation result.
			return string.Format("Guid: {0}, Name: {1}, Description: {2}, Directory: {3}, FileName: {4}, OperationState: {5}, RemoteInfo: {6}, IsReadonly: {7}, IsDefault: {8}, TimeStamp: {9}, RestrictedProjectId: {10} MasterResourceGuid: {11}",
				Guid, Name, description, directory, fileName, operationState, remoteInfo,
				isReadonly, isDefault, timeStamp, restrictedProjectId, masterResourceGuid);
		}
		/// <summary>Copies the updatable properties -- that is, everything excepting the guid -- into another ResourceInfo object.</summary>
		public virtual void CopyUpdatablePropsTo(ResourceInfo targetInfo)
		{
			// The guid, file name, directory, default, published and remote fields are not copied.
			// Language codes in subclasses are left unchanged too.
			targetInfo.name = this.name;
			targetInfo.description = this.description;
			targetInfo.isReadonly = this.isReadonly;
			targetInfo.masterResourceGuid = this.masterResourceGuid;
			targetInfo.restrictedProjectId = this.restrictedProjectId;
		}
		/// <summary>Copies the updated values on resource creation -- that is guid, filename and directory-- into another ResourceInfo object.</summary>
		public virtual void CopyUpdatedPropsOnResourceCreationTo(ResourceInfo targetInfo)
		{
			// Sets the guid through the property, but the file name and directory are set directly
			// on their fields. No other field changes.
			targetInfo.Guid = this.guid;
			targetInfo.fileName = this.fileName;
			targetInfo.directory = this.directory;
		}
		/// <summary>Determines whether the properties of two ResourceInfo objects are equal except for the isReadonly property.</summary>
		public virtual bool PropsEqualExceptReadonly(ResourceInfo targetInfo)
		{
			// Only the name and description are compared, so default, published and path
			// differences count as equal as well. object.Equals treats two nulls as equal.
			return object.Equals(targetInfo.name, name) && object.Equals(targetInfo.description, description);
		}
		/// <summary>Determines whether the properties are equal, except for the name.</summary>
		public bool PropsExceptNameEqual(ResourceInfo targetInfo)
		{
			// The name is not part of this comparison.
			return description == targetInfo.description && isReadonly == targetInfo.isReadonly;
		}
		/// <summary>Used for resouce dependency graph. Returns a string identifying the resource that depends on another one.</summary>
		public virtual string GetResourceIdentificationString(string resourceFormatString)
		{
			// The format string receives only the name as {0}. Subclasses also pass their language
			// names as {1} and {2}.
			return string.Format(resourceFormatString, Name);
		}
		/// <summary>This method is called when object is deserialized.</summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage(
			"Microsoft.Performance",
			"CA1811:AvoidUncalledPrivateCode",
			Justification = "called by the BinaryFormatter")]
		[OnDeserialized]
		void setDefaultAfterDeserialized(StreamingContext sc)
		{
			// Deserialization does not keep the last operation result: whatever was stored is
			// replaced with a success result that has empty texts.
			this.lastOperationResult = CreateDefaultLastOperationResultInfo();
		}

		/// <summary>
		/// Get current object as ResourceInfoWithLang.
		/// </summary>
		public ResourceInfoWithLang GetAsResourceInfoWithLang()
		{
			// This is a direct cast, so it throws InvalidCastException when the instance is not a
			// ResourceInfoWithLang.
			return (ResourceInfoWithLang)this;
		}

		/// <summary>
		/// Get current object as ResourceInfoWithLangPair.
		/// </summary>
		public ResourceInfoWithLangPair GetAsResourceInfoWithLangPair()
		{
			// This is a direct cast, so it throws InvalidCastException when the instance is not a
			// ResourceInfoWithLangPair.
			return (ResourceInfoWithLangPair)this;
		}

		public virtual string GetShortDescription()
		{
			return String.Format("Name: {0}", Name);
		}

		/// <summary>
		/// The explicit interface member forwards to the virtual Clone, so subclass clones keep
		/// their language fields.
		/// </summary>
		IResourceInfo IResourceInfo.Clone()
		{
			return Clone();
		}
	}

	/// <summary>
	/// Serializable information about a resource in rentaZo Server with language, in a server installation.
	/// </summary>
	[Serializable]
#pragma warning disable HeapAnalyzerExplicitNewObjectRule // Explicit new reference type allocation
	[System.Diagnostics.DebuggerDisplay("Guid = {Guid}, Name = {Name},  LanguageCode = {LanguageCode}, FileName = {FileName}, Status = {Status}")]
	public class ResourceInfoWithLang : ResourceInfo, ISupportLanguageCode
#pragma warning restore HeapAnalyzerExplicitNewObjectRule // Explicit new reference type allocation
	{
		private string languageCode;

		/// <summary>Set and get language for resource.</summary>
		public string LanguageCode
		{
			get { return languageCode; }
			set { languageCode = value; }
		}

		/// <summary>Creates an instance with empty fields. Used for [de]serialization.</summary>
		public ResourceInfoWithLang()
		{
		}

		/// <summary>Creates an instance with specified readonly and default values, but without the other properties.</summary>
		/// <param name="guid">Guid.</param>
		/// <param name="name">Name.</param>
		/// <param name="description">Description.</param>
		/// <param name="isReadonly">Is readonly flag.</param>
		/// <param name="isDefault">Is default flag.</param>
		/// <param name="languageCode">Language for resource.</param>
		public ResourceInfoWithLang(Guid guid, string name, string description, bool isReadonly, bool isDefault, string languageCode)
			: base(guid, name, description, isReadonly, isDefault)
		{
			LanguageCode = languageCode;
		}

		/// <summary>Creates an instance with specified readonly and default values, but without the other properties.</summary>
		/// <param name="guid">Guid.</param>
		/// <param name="name">Name.</param>
		/// <param name="description">Description.</param>
		/// <param name="isReadonly">Is readonly flag.</param>
		/// <param name="isDefault">Is default flag.</param>
		/// <param name="directory">Directory where the resource file is stored on the client.</param>
		/// <param name="fileName">File name of the resource file downloaded from the server to the client.</param>
		/// <param name="operationState">State of the resource operation.</param>
		/// <param name="lastOperationResultInfo">Info about the last operation.</param>
		/// <param name="remoteInfo">Settings for running custom resource calls.</param>
		/// <param name="isPublished">Determines whether resource is published to TM and TB plugins.</param>
		/// <param name="timeStamp">Last write time.</param>
		/// <param name="languageCode">Language for resource.</param>
		public ResourceInfoWithLang(Guid guid, string name, string description, bool isReadonly, bool isDefault, string directory,
			string fileName, OperationState operationState, ResultInfo lastOperationResultInfo, RemoteResourceInfo remoteInfo,
			bool isPublished, DateTime timeStamp, string languageCode)
			: base(guid, name, description, isReadonly, isDefault, directory, fileName, operationState,
			lastOperationResultInfo, remoteInfo, isPublished, timeStamp)
		{
			LanguageCode = languageCode;
		}

		/// <summary>Clones the instance to a new instance.</summary>
		/// <remarks>Useful for tests where a modified copy of a resource object is needed.</remarks>
		public override ResourceInfo Clone()
		{
			// The remote settings are cloned by the base constructor, and the last operation
			// result is shared with the source. The language code is copied as is.
			var clone = new ResourceInfoWithLang(Guid, Name, Description, IsReadonly,
				IsDefault, Directory, FileName, OperationState,
				LastOperationResult, RemoteInfo, IsPublished, TimeStamp, LanguageCode)
			{
				MasterResourceGuid = this.MasterResourceGuid,
				RestrictedProjectId = this.RestrictedProjectId,
			};

			return clone;
		}
		/// <summary>Returns a simple text description for the current instance. Used for debugging and diagnostics.</summary>
		public override string ToString()
		{
			return String.Format("{0}, {1}: {2}", base.ToString(), "LanguageCode", LanguageCode);
		}
		/// <summary>Returns a simple text description for the current instance. Used for debugging and diagnostics.</summary>
		public override string GetShortDescription()
		{
			return String.Format("{0}, {1}: {2}", base.GetShortDescription(), "LanguageCode", LanguageCode);
		}

		/// <summary>Copies the updatable properties -- that is, everything excepting the guid -- into another ResourceInfo object.</summary>
		public override void CopyUpdatablePropsTo(ResourceInfo targetInfo)
		{
			// Only the base fields are copied. The language code of the target is never
			// overwritten.
			base.CopyUpdatablePropsTo(targetInfo);
			//IMPORTANT: LanguageCode is readonly
		}

		/// <summary>Used for resouce dependency graph. Returns a string identifying the resource that depends on another one.</summary>
		public override string GetResourceIdentificationString(string resourceFormatString)
		{
			// The format string receives the name as {0} and the long language name as {1}.
			return string.Format(resourceFormatString, Name, Language.GetLongName(LanguageCode));
		}
	}

	/// <summary>
	/// Serializable information about a resource in rentaZo Server with language pair, in a server installation.
	/// </summary>
	[Serializable]
#pragma warning disable HeapAnalyzerExplicitNewObjectRule // Explicit new reference type allocation
	[System.Diagnostics.DebuggerDisplay("Guid = {Guid}, Name = {Name},  SourceLang = {SourceLanguageCode}, TargetLang = {TargetLanguageCode}, FileName = {FileName}, Status = {Status}")]
	public class ResourceInfoWithLangPair : ResourceInfo, ISupportSourceTargetLanguageCode
#pragma warning restore HeapAnalyzerExplicitNewObjectRule // Explicit new reference type allocation
	{
		private string sourceLanguageCode;
		private string targetLanguageCode;

		/// <summary>Set and get language for resource.</summary>
		public string SourceLanguageCode
		{
			get { return sourceLanguageCode; }
			set { sourceLanguageCode = value; }
		}
		/// <summary> Set and get target language for resource.</summary>
		public string TargetLanguageCode
		{
			get { return targetLanguageCode; }
			set { targetLanguageCode = value; }
		}

		/// <summary>Creates an instance with empty fields. Used for [de]serialization.</summary>
		public ResourceInfoWithLangPair()
		{
		}

		/// <summary>Creates an instance with specified readonly and default values, but without the other properties.</summary>
		/// <param name="guid">Guid.</param>
		/// <param name="name">Name.</param>
		/// <param name="description">Description.</param>
		/// <param name="isReadonly">Is readonly flag.</param>
		/// <param name="isDefault">Is default flag.</param>
		/// <param name="directory">Directory where the resource file is stored on the client.</param>
		/// <param name="fileName">File name of the resource file downloaded from the server to the client.</param>
		/// <param name="operationState">State of the resource operation.</param>
		/// <param name="lastOperationResultInfo">Info about the last operation.</param>
		/// <param name="remoteInfo">Settings for running custom resource calls.</param>
		/// <param name="isPublished">Determines whether resource is published to TM and TB plugins.</param>
		/// <param name="timeStamp">Last write time.</param>
		/// <param name="sourceLanguageCode">Source language for resource.</param>
		/// <param name="targetLanguageCode">Target language for resource.</param>
		public ResourceInfoWithLangPair(Guid guid, string name, string description, bool isReadonly, bool isDefault, string directory,
			string fileName, OperationState operationState, ResultInfo lastOperationResultInfo, RemoteResourceInfo remoteInfo,
			bool isPublished, DateTime timeStamp, string sourceLanguageCode, string targetLanguageCode)
			: base(guid, name, description, isReadonly, isDefault, directory, fileName, operationState,
			lastOperationResultInfo, remoteInfo, isPublished, timeStamp)
		{
			this.SourceLanguageCode = sourceLanguageCode;
			this.TargetLanguageCode = targetLanguageCode;
		}

		/// <summary>Clones the instance to a new instance.</summary>
		/// <remarks>Useful for tests where a modified copy of a resource object is needed.</remarks>
		public override ResourceInfo Clone()
		{
			// This mirrors the single language clone: both language codes are copied, the remote
			// settings are cloned and the last operation result is shared.
			var clone = new ResourceInfoWithLangPair(Guid, Name, Description, IsReadonly,
				IsDefault, Directory, FileName, OperationState,
				LastOperationResult, RemoteInfo, IsPublished, TimeStamp, SourceLanguageCode,
				TargetLanguageCode)
			{
				MasterResourceGuid = this.MasterResourceGuid,
				RestrictedProjectId = this.RestrictedProjectId,
			};

			return clone;
		}
		/// <summary>Returns a simple text description for the current instance. Used for debugging and diagnostics.</summary>
		public override string ToString()
		{
			return base.ToString() + ", SourceLanguageCode: " + this.SourceLanguageCode + ", TargetLanguageCode: " + this.TargetLanguageCode;
		}
		/// <summary>Returns a simple text description for the current instance. Used for debugging and diagnostics.</summary>
		public override string GetShortDescription()
		{
			return base.GetShortDescription() + ", SourceLanguageCode: " + this.SourceLanguageCode + ", TargetLanguageCode: " + this.TargetLanguageCode;
		}

		/// <summary>Copies the updatable properties -- that is, everything excepting the guid -- into another ResourceInfo object.</summary>
		public override void CopyUpdatablePropsTo(ResourceInfo targetInfo)
		{
			// Only the base fields are copied. The source and target codes of the target are never
			// overwritten.
			base.CopyUpdatablePropsTo(targetInfo);
			//IMPORTANT: languages codes are readonly
		}

		/// <summary>Used for resouce dependency graph. Returns a string identifying the resource that depends on another one.</summary>
		public override string GetResourceIdentificationString(string resourceFormatString)
		{
			// The format string receives the name as {0}, the source language as {1} and the
			// target language as {2}.
			return string.Format(resourceFormatString, Name, Language.GetLongName(SourceLanguageCode), Language.GetLongName(TargetLanguageCode));
		}
	}

	/// <summary>
	/// Serializable information about a resource as item in rentaZo Server resource dependency graph, in a server installation.
	/// </summary>
	[Serializable]
	public class ResourceItem
	{
		/// <summary>Creates an instance for the specified ResourceInfo object.</summary>
		/// <param name="resourceInfo">A resource information object.</param>
		public ResourceItem(ResourceInfo resourceInfo)
		{
			// Rejecting null here ensures that Guid and ToString never see a missing ResourceInfo.
			if (resourceInfo == null) { throw new ArgumentNullException("resourceInfo"); }
			this.ResourceInfo = resourceInfo;
		}

#pragma warning disable HeapAnalyzerExplicitNewObjectRule // Explicit new reference type allocation
		/// <summary>Information about the resource.</summary>
		public readonly ResourceInfo ResourceInfo;
#pragma warning restore HeapAnalyzerExplicitNewObjectRule // Explicit new reference type allocation

		/// <summary>The resource guid from ResourceInfo</summary>
		public Guid Guid { [System.Diagnostics.DebuggerStepThrough] get { return this.ResourceInfo.Guid; } }
		/// <summary>Returns a simple text description for the current instance. Used for debugging and diagnostics.</summary>
		public override string ToString()
		{
			return String.Format("{0}: {1}", "ResourceInfo", this.ResourceInfo);
		}
	}
}
