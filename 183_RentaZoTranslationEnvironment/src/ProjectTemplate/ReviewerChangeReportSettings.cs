/*
 * Holds the options for creating a reviewer change report: how results are grouped, which users
 * are included, tag weights and document handling. Clone gives an independent copy. CompactSave
 * writes the options to a ByteBuffer, and the ByteBuffer constructor reads them back in the same
 * order. The extension class turns a UsersToIncludeOption into a localized label through a
 * resource key made from the enum member's name.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils.Serialization;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	[Serializable]
	public class ReviewerChangeReportCreationSettings : ICompactSerializable
	{
		public enum GroupingOption
		{
			None,
			GroupByTranslator,
			GroupByReviewer1,
			GroupByReviewer2,
			SeperateForUsers,
			SeperateForDocuments
		}

		public enum UsersToIncludeOption
		{
			AllEditing,
			CurrentlyAssigned,
			UserList
		}

		public GroupingOption Grouping;
		public UsersToIncludeOption UsersToInclude;
		public string[] Users;

		public float CharWeightOfTag;
		public float WordWeightOfTag;

		public bool IncludeDocsWithoutChange;
		public bool CreateSeperateForEachDoc;
		public string TargetLanguageCode;

		/// <summary>
		/// This is true when either a separate report per document is requested or the grouping is
		/// SeperateForDocuments.
		/// </summary>
		public bool IsReportGroupedByDocuments
		{
			get
			{
				return CreateSeperateForEachDoc || Grouping == GroupingOption.SeperateForDocuments;
			}
		}

		/// <summary>
		/// Each call returns a new object, so callers can change it without affecting later
		/// defaults. TargetLanguageCode is left null here.
		/// </summary>
		public static ReviewerChangeReportCreationSettings Default
		{
			get
			{
				return new ReviewerChangeReportCreationSettings()
				{
					UsersToInclude = UsersToIncludeOption.AllEditing,
					Users = null,
					CharWeightOfTag = 1,
					WordWeightOfTag = 1,
					Grouping = GroupingOption.SeperateForUsers,
					CreateSeperateForEachDoc = false,
					IncludeDocsWithoutChange = true,
				};
			}
		}

		public ReviewerChangeReportCreationSettings()
		{
		}

		/// <summary>
		/// Users is copied into a new array, and null stays null, so changing the copy's array does
		/// not touch this object.
		/// </summary>
		public virtual ReviewerChangeReportCreationSettings Clone()
		{
			return new ReviewerChangeReportCreationSettings()
			{
				Grouping = Grouping,
				UsersToInclude = UsersToInclude,
				Users = Users == null ? null : new List<string>(Users).ToArray(),
				CharWeightOfTag = CharWeightOfTag,
				WordWeightOfTag = WordWeightOfTag,
				IncludeDocsWithoutChange = IncludeDocsWithoutChange,
				CreateSeperateForEachDoc = CreateSeperateForEachDoc,
				TargetLanguageCode = TargetLanguageCode
			};
		}

		#region ICompactSerializable Members

		/// <summary>
		/// Each of the two booleans is stored as a flag bit, 1 and 2. The flags are followed by the
		/// two float weights, then Grouping and UsersToInclude as one byte each, then the Users
		/// array. The enum values are cast to byte, so they must stay within 0 to 255.
		/// </summary>
		public virtual void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper helper = new CompactSerializationHelper(buf, false);
			if (IncludeDocsWithoutChange) helper.SetFlag(1);
			if (CreateSeperateForEachDoc) helper.SetFlag(2);

			helper.SaveFlags(); // You must call SaveFlags once before writing any other data.
			
			buf.WriteFloat(CharWeightOfTag);
			buf.WriteFloat(WordWeightOfTag);
			buf.WriteByte((byte)Grouping);
			buf.WriteByte((byte)UsersToInclude);
			buf.CompactSaveArray(Users, false);
		}

		/// <summary>
		/// The fields must be read in exactly the order CompactSave writes them: flags, two floats,
		/// two bytes, then the string array. Any change to CompactSave needs the matching change
		/// here.
		/// </summary>
		public ReviewerChangeReportCreationSettings(ByteBuffer buf)
		{
			CompactSerializationHelper helper = new CompactSerializationHelper(buf);

			IncludeDocsWithoutChange = helper.IsFlagSet(1);
			CreateSeperateForEachDoc = helper.IsFlagSet(2);

			CharWeightOfTag = buf.ReadFloat();
			WordWeightOfTag = buf.ReadFloat();
			Grouping = (GroupingOption)buf.ReadByte();
			UsersToInclude = (UsersToIncludeOption)buf.ReadByte();

			Users = buf.CreateAndCompactLoadArrayString(false);

			if (helper.GetSkipBytes()) helper.SkipToEndOfSkipRegion(); // Needed so that this will be extensible in the future.
		}
		#endregion
	}

	public static class ReviewerChangeReportSettingsExtensions
    {
		/// <summary>
		/// The resource key ends with the enum member's name. For example, UserList gives the key
		/// AutomatedActionSettings.CreateReviewerChangeReport.UsersToInclude.UserList, so renaming
		/// a member changes which resource is looked up.
		/// </summary>
		public static string ToLocalizedString(this ReviewerChangeReportCreationSettings.UsersToIncludeOption usersToIncludeOption)
        {
			return RentaZoResourceManager.Instance.GetTrickyString("AutomatedActionSettings.CreateReviewerChangeReport.UsersToInclude." + usersToIncludeOption.ToString());
        }
    }
}
