/*
 * Wraps a user or group record for display in a grid. Most properties pass straight through to the
 * record and its status and workflow helpers. The language pair text is the only value computed up
 * front: the constructor merges the record's own and inherited lists once and stores a readable
 * form, which LanguagePairs returns.
 */
#region Using directives

using System;
using System.Drawing;
using RentaZo.Common;
using RentaZo.Networking.Common.Security;

#endregion

namespace RentaZo.Controls.Security
{
	public class UserAndGroupBaseInfoGui
	{
		private UserAndGroupBaseInfo baseInfo;

		public UserAndGroupBaseInfoGui(UserAndGroupBaseInfo baseInfo)
		{
			this.baseInfo = baseInfo;
			// Null lists become empty strings before merging; the Replace calls then turn '#' into
			// '->' and ';' into ', ', so "en#de;en#fr" displays as "en->de, en->fr".
			allLanguagePairs = LanguagePairListHelper.MergeLanguagePairLists(baseInfo.LanguagePairs ?? "", baseInfo.InheritedLanguagePairs ?? "");
			if (!String.IsNullOrEmpty(allLanguagePairs))
			{
				allLanguagePairs = allLanguagePairs.Replace("#", "->").Replace(";", ", ");
			}
			else
			{
				// A null or empty merge result is stored as an empty string, so sorting by
				// LanguagePairs never meets null.
				allLanguagePairs = string.Empty;
			}
		}

		public UserAndGroupBaseInfo GetBaseInfo()
		{
			return baseInfo;
		}

		public Icon UserOrGroupImage
		{
			get
			{
				// Any value other than User gets the group icon.
				if (baseInfo.UserOrGroup == UserOrGroup.User)
				{
					return SecurityResourceHelper.UserIcon;
				}
				else
				{
					return SecurityResourceHelper.GroupIcon;
				}
			}
		}

		public string Name
		{
			get
			{
				return baseInfo.Name;
			}
		}

		public System.Drawing.Image Status
		{
			get
			{
				return baseInfo.GetStatusImage();
			}
		}

		public string Description
		{
			get
			{
				return baseInfo.Description;
			}
		}


		private string allLanguagePairs;

		public string LanguagePairs
		{
			get
			{
				return allLanguagePairs;
			}
		}

		public Image PackageWorkflowType
		{
			get
			{
				return baseInfo.GetPackageWorkflowImage();
			}
		}

		public string StatusTooltip
		{
			get
			{
				return baseInfo.GetStatusString();
			}
		}

		public string PackageWorkflowTypeTooltip
		{
			get
			{
				return baseInfo.GetPackageWorkflowString();
			}
		}
	}
}
