using System;
using System.Runtime.Serialization;

namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Represents documents found reimport match for imported document.
	/// </summary>
	[Serializable]
	public class DocumentMatchForReimport : ISerializable
	{
		public readonly Guid DocumentGuid;
		public readonly Guid LangIndependentGroupId; // shared with all multilingual-multiplied docs
		public readonly Guid MultiDocGroupId;        // shared between languages of a reimported document
		public readonly string[] TargetLangs;
		public readonly bool ReimportNotPossible;

		private readonly IReimportConfigProvider reimportConfigProvider;

		/// <summary>
		/// Submission name of the document.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Original path of the document as was used by creator of the translation package.
		/// </summary>
		public string OriginalFilePath { get; set; }

		/// <summary>
		/// Import metadata for the matched document.
		/// </summary>
		public ImportMetaData ImportMetaData => reimportConfigProvider?.GetImportMetaData(this);

		/// <summary>
		/// Filter configuration for the matched documents.
		/// </summary>
		public DocumentConverterConfigurationBase Config => reimportConfigProvider?.GetFilterConfig(this);

		public DocumentMatchForReimport(Guid guid, string name, string originalFilePath,
			Guid multiDocGroupId, Guid langIndependentGroupId, string[] targetLangs, bool reimportNotPossible,
			IReimportConfigProvider reimportConfigProvider = null)
		{
			this.DocumentGuid = guid;
			this.Name = name;
			this.OriginalFilePath = originalFilePath;
			this.LangIndependentGroupId = langIndependentGroupId;
			this.MultiDocGroupId = multiDocGroupId;
			this.TargetLangs = targetLangs;
			this.ReimportNotPossible = reimportNotPossible;
			this.reimportConfigProvider = reimportConfigProvider;

			if (this.reimportConfigProvider != null)
			{
				this.reimportConfigProvider.RegisterMe(this);
			}
		}

		#region ISerializable method

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("DocumentGuid", this.DocumentGuid);
			info.AddValue("Name", this.Name);
			info.AddValue("OriginalFilePath", this.OriginalFilePath);
			info.AddValue("LangIndependentGroupId", this.LangIndependentGroupId);
			info.AddValue("MultiDocGroupId", this.MultiDocGroupId);
			info.AddValue("TargetLangs", this.TargetLangs);
			info.AddValue("ReimportNotPossible", this.ReimportNotPossible);
			info.AddValue(nameof(reimportConfigProvider), reimportConfigProvider);
		}

		public DocumentMatchForReimport(SerializationInfo info, StreamingContext context)
		{
			DocumentGuid = (Guid)info.GetValue("DocumentGuid", typeof(Guid));
			Name = (string)info.GetValue("Name", typeof(string));
			OriginalFilePath = (string)info.GetValue("OriginalFilePath", typeof(string));
			LangIndependentGroupId = (Guid)info.GetValue("LangIndependentGroupId", typeof(Guid));
			MultiDocGroupId = (Guid)info.GetValue("MultiDocGroupId", typeof(Guid));
			TargetLangs = (string[])info.GetValue("TargetLangs", typeof(string[]));
			ReimportNotPossible = (bool)info.GetValue("ReimportNotPossible", typeof(bool));
			reimportConfigProvider = (IReimportConfigProvider)info.GetValue(nameof(reimportConfigProvider), typeof(IReimportConfigProvider));
		}
		#endregion
	}
}
