/*
 * Represents one user or group as a row of a user-assignment grid: membership, the translator and
 * two reviewer roles, icons, name, description and language pairs. The setters keep the rule that
 * any role implies membership and leaving membership drops every role. The ColIdx constants give
 * each column's position, AdaptGridViewColumns styles the grid through them, Matches decides
 * whether a row is shown for a ProjectUserFilterOptions, and AddUserDisplayedRecordComparer orders
 * rows by Member, Name, Description, Languages and the role flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Networking.Common.Security;

using RentaZo.Common;

namespace RentaZo.Controls.Security
{
    public class AddUserDisplayedRecord
    {
        /// <summary>
        /// Source record; name, description, origin and workflow are read from it on every access.
        /// </summary>
        private UserAndGroupBaseInfo myUserInfo;
        protected bool isMember;
        protected bool isTranslator;
        /// <summary>
        /// Parsed once in the constructor; Languages and Matches read it.
        /// </summary>
        private List<LangCodePair> languagePairs;
        protected bool isReviewer1;
        protected bool isReviewer2;

        // The column indexes
        public const int ColIdxMembershipSelection = 0;
        /// <summary>
        /// Indexes 0 to 9 follow the declaration order of the public properties from Member to
        /// Reviewer2; AdaptGridViewColumns and the comparer reach columns only through them, so
        /// reordering properties or constants must be done together.
        /// </summary>
        public const int ColIdxAssignedInAnyRole = 1;
        public const int ColIdxUserType = 2;
        public const int ColIdxWorkFlowType = 3;
        public const int ColIdxUserName = 4;
        public const int ColIdxUserDesc = 5;
        public const int ColIdxLanguages = 6;
        public const int ColIdxTranslatorChkBox = 7;
        public const int ColIdxReviewer1ChkBox = 8;
        public const int ColIdxReviewer2ChkBox = 9;
        
        /// <summary>
        /// Az AddUsersControl-ban található táblázat egy sorához tartozó adatokat hordozza.
        /// </summary>
        /// <param name="userInfo">a User objektuma, amihez a rekord készül</param>
        /// <param name="selected">jelöljük egyből is, hogy tagja a projekt-a projektnek?</param>
        public AddUserDisplayedRecord(UserAndGroupBaseInfo userInfo, bool selected, bool istranlator, bool isreviewer1, bool isreviewer2)
        {
            // Setting Member before the roles matters: if selected is false but a role flag is
            // true, Member clears the roles and the role setter then restores membership, so a
            // record with any role is always a member.
            myUserInfo = userInfo;
            this.Member = selected;
            this.Translator = istranlator;
            this.Reviewer1 = isreviewer1;
            this.Reviewer2 = isreviewer2;
            // Null pair strings are passed on as empty strings; the merged text is read as entries
            // separated by ';', each as source#target, e.g. "en#de;fr#it" gives the pairs en→de
            // and fr→it.
            string alllp = LanguagePairListHelper.MergeLanguagePairLists(userInfo.LanguagePairs ?? "", userInfo.InheritedLanguagePairs ?? "");
            this.languagePairs = new List<LangCodePair>();
            if (alllp != null)
            {
                // Empty entries, such as the one after a trailing ';', are dropped.
                string[] allpairs = alllp.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string pair in allpairs)
                {
                    // Text after a second '#' is ignored; an entry without '#' makes langs[1]
                    // throw IndexOutOfRangeException.
                    string[] langs = pair.Split(new char[] { '#' });
                    languagePairs.Add(new LangCodePair(langs[0], langs[1]));
                }
            }
        }


        public UserAndGroupBaseInfo GetInfo()
        {
            return myUserInfo;
        }

        //Properties the control's data table consists of
        public bool Member
        {
            get
            {
                return isMember;
            }
            // Clearing membership also clears all three roles; setting it true leaves the roles as
            // they were. The role setters write isMember directly, so Member and the role setters
            // never call each other.
            set
            {
                isMember = value;
                if (!isMember)
                {
                    isTranslator = false;
                    isReviewer1 = false;
                    isReviewer2 = false;
                }
            }
        }

        public bool AssignedInAnyRole
        {
            get
            {
                return isTranslator || isReviewer1 || isReviewer2;
            }
            // Assigns value to all three roles; true also makes the record a member through the
            // role setters, while false clears the roles but keeps membership.
            set
            {
                this.Translator = this.Reviewer1 = this.Reviewer2 = value;
            }
        }										

        public Image UserType
        {
            get
            {
                // Groups get one group icon whatever their origin; users get an icon chosen by
                // OriginType.
                if (myUserInfo.UserOrGroup == UserOrGroup.Group)
                    return ImageProviderProxy.GetImage(ImageName.AddUserProject_ServerGroup);
                else
                    return GetUserOriginImage(myUserInfo.OriginType);
            }
        }

        public RentaZo.Security.OriginType GetOriginType()
        {
            return myUserInfo.OriginType;
        }

        /// <summary>
        /// Server, Cloud and Oidc share one icon; any origin value not listed falls back to the
        /// error status image.
        /// </summary>
        public static Image GetUserOriginImage(RentaZo.Security.OriginType ot)
        {
            switch(ot)
            {
                case RentaZo.Security.OriginType.Server:
                case RentaZo.Security.OriginType.Cloud:
                case RentaZo.Security.OriginType.Oidc:
                    return ImageProviderProxy.GetImage(ImageName.AddUserProject_ServerUser);
                case RentaZo.Security.OriginType.LT:
                    return ImageProviderProxy.GetImage(ImageName.AddUserProject_LTUser);
                case RentaZo.Security.OriginType.Desktop:
                    return ImageProviderProxy.GetImage(ImageName.AddUserProject_DesktopUser);
            }
            return ImageProviderProxy.GetImage(ImageName.ResFx_StatusError);
        }
        public string GetUserToolTip()
        {
            return myUserInfo.GetAccountOriginDisplayString();
        }

        public Image WorkflowType
        {
            get
            {
                return myUserInfo.GetPackageWorkflowImage();
            }
        }

        public string GetWorkFlowToolTip()
        {
            return myUserInfo.GetPackageWorkflowString();
        }

        public string Name
        {
            get
            {
                return myUserInfo.Name;
            }
           
        }

        public string Description
        {
            get
            {
                return myUserInfo.Description;
            }
        }

        public string Languages
        {
            get
            {
                // Builds text such as "en→de, fr→it" in parse order; a record without pairs yields
                // an empty string.
                StringBuilder strLanguages = new StringBuilder();
                bool first = true;
                foreach(LangCodePair pair in this.languagePairs)
                {
                    if(first)
                    {
                        first = false;
                    }
                    else
                    {
                        strLanguages.Append(", ");
                    }
                    strLanguages.Append(pair.SourceLangCode);
                    strLanguages.Append("→");
                    strLanguages.Append(pair.TargetLangCode);
                }
                return strLanguages.ToString();
            }
        }

        /// <summary>
        /// Translator, Reviewer1 and Reviewer2 share one rule: setting the role true forces
        /// membership, while setting it false leaves membership alone, so a member without roles
        /// stays a member.
        /// </summary>
        public bool Translator
        {
            get
            {
                return isTranslator;
            }
            set
            {
                isTranslator = value;
                if (isTranslator)
                    isMember = true;
            }
        }

        public bool Reviewer1
        {
            get
            {
                return isReviewer1;
            }
            set
            {
                isReviewer1 = value;
                if(isReviewer1)
                    isMember = true;
            }
        }
        public bool Reviewer2
        {
            get
            {
                return isReviewer2;
			}
            set
            {
                isReviewer2 = value;
                if (isReviewer2)
                    isMember = true;
            }
        }

        /// <summary>
        /// Adaptation to rentaZo interface ux guidelines
        /// </summary>
        /// <param name="dgv">the data grid view</param>
        public static void AdaptGridViewColumns(DataGridView dgv)
        {
            // At design time the grid is left as is; otherwise dgv must already hold at least ten
            // columns in ColIdx order, since each is read by index.
            if (RentaZo.Common.DesignHelper.IsDesigning())
                return;

            #region General Columns Settings

            // 26 pixels fits a check box or icon; the role columns use four times that, 104
            // pixels, to fit their header text.
            const int narrowWidth = 26;
            DataGridViewColumn column;

            // Column 0 : Membership selection (check)
            column = dgv.Columns[ColIdxMembershipSelection];
            column.Width = narrowWidth;             // Enough for a check column
            column.HeaderText = "";                 // No reasonable text
            // Columns 0 to 3 can be neither sorted nor resized.
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            column.Resizable = DataGridViewTriState.False;
            column.ToolTipText = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.Header.IsMember");

            // Column 1 : Is user member in at least one of the roles
            column = dgv.Columns[ColIdxAssignedInAnyRole];
            column.Width = narrowWidth;             // Enough for a check
            column.HeaderText = "";                 // No real meaning
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            column.Resizable = DataGridViewTriState.False;
            column.ToolTipText = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.Header.AssignedInAnyRole");
         
            // Column 2 : User type
            column = dgv.Columns[ColIdxUserType];              // Display type
            column.Width = narrowWidth;                 // Enough for an icon
            column.HeaderText = "";                     // No text
            column.ToolTipText = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.Header.UserType");
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            column.Resizable = DataGridViewTriState.False;

            // Column 3 : Workflow type
            column = dgv.Columns[ColIdxWorkFlowType];                  // Display type
            column.Width = narrowWidth;                     // Enough for an icon
            column.HeaderText = "";                         // No image
            column.ToolTipText = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.Header.WorkflowType");
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            column.Resizable = DataGridViewTriState.False;

            //4. name
            column = dgv.Columns[ColIdxUserName];                // Name
            column.Width = 200;
            // In Programmatic mode the header shows a sort glyph but the grid does not reorder
            // rows itself; the order must come from code, and AddUserDisplayedRecordComparer
            // supplies one for these column indexes.
            column.SortMode = DataGridViewColumnSortMode.Programmatic;

            //5. description
            column = dgv.Columns[ColIdxUserDesc];                // Description
            column.Width = 200;
            column.SortMode = DataGridViewColumnSortMode.Programmatic;

            // Column 6 - widest: language pairs
            column = dgv.Columns[ColIdxLanguages];                   // Languages
            column.SortMode = DataGridViewColumnSortMode.Programmatic;
            // Fill gives the language column whatever width the fixed columns leave.
            column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            #endregion
            
            column = dgv.Columns[ColIdxTranslatorChkBox];                     // Translator check           
            column.Width = narrowWidth * 4;                     // Enough for a header label
            column.SortMode = DataGridViewColumnSortMode.Programmatic;
            column.Resizable = DataGridViewTriState.False;
            column.ToolTipText = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.Header.IsTranslator");
            // Center the header text
            column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

            column = dgv.Columns[ColIdxReviewer1ChkBox];                      // Reviewer-1 ok
            column.Width = narrowWidth * 4;                     // Enough for a header label
            column.SortMode = DataGridViewColumnSortMode.Programmatic;
            column.Resizable = DataGridViewTriState.False;
            column.ToolTipText = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.Header.IsReviewer1");
            column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

            column = dgv.Columns[ColIdxReviewer2ChkBox];                      // Reviewer-2 ok
            column.Width = narrowWidth * 4;                     // Enough for a header label
            column.SortMode = DataGridViewColumnSortMode.Programmatic;
            column.Resizable = DataGridViewTriState.False;
            column.ToolTipText = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.Header.IsReviewer2");
            column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Checks run in a fixed order and the first decisive one wins: a null filter, then any
        /// role, then a member with AlwaysShowMembers all pass at once, regardless of the other
        /// options; language pairs and text then act as gates, and origin decides last.
        /// </summary>
        public bool Matches(ProjectUserFilterOptions filter)
        {
            if (filter == null)
                return true;

            // First, the roles - if ok, then OK.
            if (this.isTranslator || this.isReviewer1 || this.isReviewer2)
                return true;

            // Now members auto-pass, if it's like that
            if (this.Member && filter.AlwaysShowMembers)
                return true;
            
            // Filtering by project language pairs
            if (filter.FilterByProjectLanguagePairs)
            {
                // A record passes the language gate when one of its pairs has the filter's source
                // and any of the filter's targets, both sides normalized through
                // GetMainLangCodeOrFullCodeForChinese; a record with no pairs fails here.
                bool showByProjectLanguagePairs = false;
                // No pair at all - passes only members
                if (this.Member && filter.AlwaysShowMembers && this.languagePairs.Count == 0)
                    showByProjectLanguagePairs = true;
                else
                {
                    // Verify all lang pairs of the record: if one of them handles the project, ok
                    foreach (LangCodePair pair in this.languagePairs)
                    {
                        // See if the source matches
                        string pairsourceCode = RentaZo.Languages.LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(pair.SourceLangCode);
                        // Pairs with a different source are skipped before any target is compared.
                        if (pairsourceCode != RentaZo.Languages.LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(filter.SrcLangCode))
                            continue;
                        // See if any of the targets matches
                        string pairTgtCode = RentaZo.Languages.LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(pair.TargetLangCode);
                        // TrgLangCodes must be non-null once a source matches.
                        foreach (string tgtLang in filter.TrgLangCodes)
                        {
                            if (pairTgtCode == RentaZo.Languages.LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(tgtLang))
                            {
                                // Found a matching pair!
                                showByProjectLanguagePairs = true;
                                // Leaves the target loop; the check below then leaves the pair
                                // loop as well.
                                break;
                            }
                        }
                        // Later in the loop: found OK; no need to continue
                        if (showByProjectLanguagePairs)
                            break;
                    }
                }
                // If nothing was matching, no chance to get shown in this list
                if (!showByProjectLanguagePairs)
                    return false;
            }

            if (filter.FilterByText)
            {
                // If Filter is filled, see if the name or the description matches the filter.
                // If not, then the filter does not match.
                bool filterMatches = false;
                // Only the record side is lowercased, so FilterText must already be lowercase to
                // match; a null Description counts as empty, and a hit in either name or
                // description passes.
                filterMatches |= (myUserInfo.Description ?? string.Empty).ToLower().IndexOf(filter.FilterText) >= 0;
                filterMatches |= myUserInfo.Name.ToLower().IndexOf(filter.FilterText) >= 0;
                if (!filterMatches)
                    return false;
            }

            // Past the gates, LT users pass when ShowLTUsers is set, and Server, Cloud and Oidc
            // users pass when ShowServerUsers is set.
            if (filter.ShowLTUsers && myUserInfo.OriginType == RentaZo.Security.OriginType.LT)
                return true;
            if (filter.ShowServerUsers 
                && ( myUserInfo.OriginType == RentaZo.Security.OriginType.Oidc 
                || myUserInfo.OriginType == RentaZo.Security.OriginType.Server
                || myUserInfo.OriginType == RentaZo.Security.OriginType.Cloud
                ))
                return true;
            // Any other record, such as a Desktop user or a user whose origin option is off, is
            // shown only when it is a member.
            return this.isMember;
        }
    }
}
