/*
 * Describes one export path rule resource by adding a rule kind to the base resource record and
 * carrying that kind through construction, cloning and the text and debug forms. The string
 * constants are the XML spellings of the kinds. Each one equals the matching enum name, so
 * RuleType.ToString() produces the same text.
 */
using System;

using RentaZo.Common;
using RentaZo.Common.ResFx;

namespace RentaZo.Project.ExportPath
{
	[Serializable]
	[System.Diagnostics.DebuggerDisplay("Guid = {Guid}, Name = {Name}, RuleType = {RuleType}, FileName = {FileName}, Status = {Status}")]
	public class ExportPathResourceInfo : ResourceInfo
	{
		public enum ExportPathRuleType
		{
			File,
			Folder,
			Bilingual,
			BilingualZip,
		}

		//xml keys
		public const string Tag_ResourceType = "RuleType";
		public const string RuleTypeFile = "File";
		public const string RuleTypeFolder = "Folder";
		public const string RuleTypeBilingual = "Bilingual";
		public const string RuleTypeBilingualZip = "BilingualZip";



		/// <summary>
		/// A public field that is serialized with the record; a new instance gets File, the first
		/// enum member.
		/// </summary>
		public ExportPathRuleType RuleType;

		public ExportPathResourceInfo()
		{
		}

		public ExportPathResourceInfo(Guid guid, string name, string description, bool isReadonly, bool isDefault, ExportPathRuleType ruleType)
			: base(guid, name, description, isReadonly, isDefault)
		{
			RuleType = ruleType;
		}

		public ExportPathResourceInfo(Guid guid, string name, string description, bool isReadonly, bool isDefault, string directory, string fileName, OperationState operationState, ResultInfo lastOperationResultInfo, RemoteResourceInfo remoteInfo, bool isPublished,
			DateTime timeStamp, ExportPathRuleType ruleType)
			: base(guid, name, description, isReadonly, isDefault, directory, fileName, operationState, lastOperationResultInfo, remoteInfo, isPublished, timeStamp)
		{
			RuleType = ruleType;
		}


		#region interface overrides
		public override ResourceInfo Clone()
		{
			// Every base field and RuleType are passed through the full constructor, so the copy
			// matches the original field for field.
			return new ExportPathResourceInfo(Guid, Name, Description, IsReadonly, IsDefault, Directory, FileName, OperationState, LastOperationResult, RemoteInfo, IsPublished,
				TimeStamp, RuleType);
		}

		public override String ToString()
		{
			return String.Format("{0}, RuleType: {1}", base.ToString(), RuleType);
		}

		public override string GetShortDescription()
		{
			return String.Format("{0}, RuleType: {1}", base.GetShortDescription(), RuleType);
		}

		/// <summary>
		/// Only the base class's updatable properties are copied; the target's RuleType is left as
		/// it was.
		/// </summary>
		public override void CopyUpdatablePropsTo(ResourceInfo targetInfo)
		{
			base.CopyUpdatablePropsTo(targetInfo);
		}

		public override string GetResourceIdentificationString(string resourceFormatString)
		{
			// Only the name is put into the format string; the rule kind is not part of the
			// result.
			return string.Format(resourceFormatString, this.Name);
		}
		#endregion interface overrides
	}
}
