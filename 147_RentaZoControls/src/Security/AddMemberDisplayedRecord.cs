/*
 * Wraps one user or group as a row of the add-member grid, exposing its membership, three role
 * flags, icons, name, description and language pairs as properties that the grid binds to. The
 * constructor merges the account's own and inherited language pair strings, parses them once into
 * a list and sets the membership and role flags through their setters, so that any role always
 * implies membership. AdaptGridViewColumns lays out ten columns in the order given by the ColIdx
 * constants, Matches decides whether a row passes the current filter, and
 * AddMemberDisplayedRecordComparer sorts rows with members first and Name as the tiebreaker.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Languages;
using RentaZo.Networking.Common.Security;
using RentaZo.Security;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.Controls.Security
{
    /// <summary>
    /// A row model for one account; the flag setters keep the rule that holding any role implies
    /// Member, and that clearing Member clears every role.
    /// </summary>
    public class AddMemberDisplayedRecord
    {
        /// <summary>
        /// Column positions of the grid; AdaptGridViewColumns configures columns 0 to 9 in this
        /// order and the comparer uses the last five to choose its sort key.
        /// </summary>
        public const int ColIdxMembershipSelection = 0;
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
        /// Filled once by the constructor from the merged pair string; Languages and Matches read
        /// it and nothing changes it afterwards.
        /// </summary>
        private readonly List<LanguagePair> languagePairs;

        private readonly UserAndGroupBaseInfo myUserInfo;
        private readonly bool subvendor;
        private readonly bool deleted;
        /// <summary>
        /// When true, the constructor and AssignedInAnyRole never grant the translator role; the
        /// Translator setter itself does not check this flag.
        /// </summary>
        private readonly bool isIcr;

        private bool isMember;
        private bool isTranslator;
        private bool isReviewer1;
        private bool isReviewer2;

        public bool Member
        {
            get => isMember;
            // Only clearing has side effects: setting false also clears all three roles, while
            // setting true leaves the roles as they were.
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
            // True as soon as one of the three roles is set, so it does not depend on isMember.
            get => isTranslator || isReviewer1 || isReviewer2;
            // Setting true grants both reviewer roles, grants translator unless isIcr, and through
            // the role setters also sets Member; setting false clears the roles but leaves Member
            // unchanged.
            set 
            { 
                Translator = !isIcr & value;
                // The chained assignment sets Reviewer2 first and then Reviewer1 to the same
                // value.
                Reviewer1 = Reviewer2 = value;
            }
        }

        public System.Drawing.Image UserType
        {
            get
            {
                // Groups always get the group icon, so their disabled state is never shown here.
                if (myUserInfo.UserOrGroup == UserOrGroup.Group)
                {
                    return ImageProviderProxy.GetImage(ImageName.AddUserProject_ServerGroup);
                }

                return GetUserOriginImage(myUserInfo.OriginType, myUserInfo.Disabled, deleted, myUserInfo.IsServer2ServerConnectionUser);
            }
        }

        /// <summary>
        /// Delegated to the account info; GetWorkFlowToolTip supplies the matching text.
        /// </summary>
        public System.Drawing.Image WorkflowType => myUserInfo.GetPackageWorkflowImage();

        public string Name => myUserInfo.Name;

        public string Description => myUserInfo.Description;

        public string Languages
        {
            get
            {
                // Joins the pairs as source→target items separated by a comma and a space; with
                // pairs whose codes are en and de, and fr and it, the result is "en→de, fr→it",
                // and an empty list gives an empty string.
                var sb = new System.Text.StringBuilder();
                bool first = true;
                foreach (LanguagePair lp in languagePairs)
                {
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        sb.Append(", ");
                    }
                    sb.Append(lp.Source.LangCode);
                    sb.Append("→");
                    sb.Append(lp.Target.LangCode);
                }
                return sb.ToString();
            }
        }

        public bool Translator
        {
            get => isTranslator;
            // Setting true also sets isMember so a role holder is always a member; setting false
            // never removes membership.
            set
            {
                isTranslator = value;
                if (isTranslator)
                {
                    isMember = true;
                }
            }
        }

        public bool Reviewer1
        {
            get => isReviewer1;
            // Same rule as Translator: granting the role forces membership.
            set
            {
                isReviewer1 = value;
                if (isReviewer1)
                {
                    isMember = true;
                }
            }
        }

        public bool Reviewer2
        {
            get => isReviewer2;
            // Same rule as Translator: granting the role forces membership.
            set
            {
                isReviewer2 = value;
                if (isReviewer2)
                {
                    isMember = true;
                }
            }
        }

        public AddMemberDisplayedRecord(UserAndGroupBaseInfo userInfo, 
            bool subvendor, bool isIcr,
            bool selected, bool istranlator = false, bool isreviewer1 = false, bool isreviewer2 = false,
            bool deleted = false)
        {
            myUserInfo = userInfo;
            this.subvendor = subvendor;
            this.isIcr = isIcr;
            // Membership is set before the roles, so a true role flag still turns Member on; with
            // selected false and isreviewer1 true, the record ends up as a member holding the
            // Reviewer1 role.
            Member = selected;
            // The translator flag passed in is dropped for ICR records.
            Translator = !isIcr & istranlator;
            Reviewer1 = isreviewer1;
            Reviewer2 = isreviewer2;
            this.deleted = deleted;

            string languagepairsTxt;
            // Null pair strings are replaced by empty strings before the merge, so the helper
            // always receives two non-null strings.
            languagepairsTxt = LanguagePairListHelper.MergeLanguagePairLists(userInfo.LanguagePairs ?? "", userInfo.InheritedLanguagePairs ?? "");

            languagePairs = new List<LanguagePair>();
            if (languagepairsTxt != null)
            {
                // parse the two params into a list of LanguagePairs
                string[] pairs = languagepairsTxt.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var p in pairs)
                {
                    // Each entry is expected as source#target; the first part becomes the source
                    // and the second the target, and any further parts are ignored.
                    string[] onepair = p.Split(new char[] { '#' });
                    languagePairs.Add(new LanguagePair(onepair[0], onepair[1]));
                }
            }
        }

        public UserAndGroupBaseInfo GetInfo()
        {
            return myUserInfo;
        }

        public bool IsSubvendor()
        {
            return subvendor;
        }

        public bool IsIcr()
        {
            return isIcr;
        }

        public OriginType GetOriginType()
        {
            return myUserInfo.OriginType;
        }

        /// <summary>
        /// The checks run in priority order: deleted wins over disabled, and disabled wins over the
        /// origin type; the server-to-server flag only changes the icon for Oidc, AD and Local
        /// accounts, and any other origin gets the error status icon.
        /// </summary>
        public static Image GetUserOriginImage(OriginType ot, bool isDisabled, bool isDeleted, bool isServer2ServerConnectionUser)
        {
            if (isDeleted)
            {
                return ImageProviderProxy.GetImage(ImageName.AccountLocalDeleted);
            }

            if (isDisabled)
            {
                return ImageProviderProxy.GetImage(ImageName.AddUserProject_ServerUser_Disabled);
            }

            switch (ot)
            {
                case OriginType.Oidc:
                case OriginType.AD:
                case OriginType.Local:
                    if (isServer2ServerConnectionUser)
                    {
                        return ImageProviderProxy.GetImage(ImageName.AddUserProject_Server2ServerConnectionUser);
                    }
                    return ImageProviderProxy.GetImage(ImageName.AddUserProject_ServerUser);
                case OriginType.Desktop:
                    return ImageProviderProxy.GetImage(ImageName.AddUserProject_DesktopUser);
                default:
                    return ImageProviderProxy.GetImage(ImageName.ResFx_StatusError);
            }
        }

        public string GetUserToolTip()
        {
            return myUserInfo.GetAccountOriginDisplayString();
        }

        public string GetWorkFlowToolTip()
        {
            return myUserInfo.GetPackageWorkflowString();
        }

        public static void AdaptGridViewColumns(DataGridView dgv)
        {
            // Returns early in the designer, where no runtime column layout is applied.
            if (RentaZo.Common.DesignHelper.IsDesigning())
            {
                return;
            }

            const int widthBase = 26;
            const int padding = 5;
            const int topBottomPadding = 3;
            float dpiX;
            using (var graphics = dgv.CreateGraphics())
            {
                dpiX = graphics.DpiX;
            }

            // Only the content part of the width scales with DPI while the fixed padding does not:
            // at 96 DPI the result is (26 - 10) * 1 + 10 = 26 pixels, and at 144 DPI it is 16 *
            // 1.5 + 10 = 34 pixels.
            int width = (int)((widthBase - padding * 2) * (dpiX / 96.0)) + padding * 2;

            DataGridViewColumn col;

            // The four narrow icon and checkbox columns have no header text and rely on tooltips;
            // they can be neither sorted nor resized.
            col = dgv.Columns[0];
            col.Width = width;
            col.HeaderText = "";
            col.SortMode = DataGridViewColumnSortMode.NotSortable;
            col.Resizable = DataGridViewTriState.False;
            col.ToolTipText = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.Header.IsMember");

            col = dgv.Columns[1];
            col.Width = width;
            col.HeaderText = "";
            col.SortMode = DataGridViewColumnSortMode.NotSortable;
            col.Resizable = DataGridViewTriState.False;
            col.ToolTipText = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.Header.AssignedInAnyRole");

            col = dgv.Columns[2];
            col.Width = width;
            col.HeaderText = "";
            col.ToolTipText = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.Header.UserType");
            col.SortMode = DataGridViewColumnSortMode.NotSortable;
            col.Resizable = DataGridViewTriState.False;
            col.DefaultCellStyle.Padding = new Padding(padding, topBottomPadding, padding, topBottomPadding);
            (col as DataGridViewImageColumn).ImageLayout = DataGridViewImageCellLayout.Zoom;

            col = dgv.Columns[3];
            col.Width = width;
            col.HeaderText = "";
            col.ToolTipText = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.Header.WorkflowType");
            col.SortMode = DataGridViewColumnSortMode.NotSortable;
            col.Resizable = DataGridViewTriState.False;
            col.DefaultCellStyle.Padding = new Padding(padding, topBottomPadding, padding, topBottomPadding);
            (col as DataGridViewImageColumn).ImageLayout = DataGridViewImageCellLayout.Zoom;

            col = dgv.Columns[4];
            // Name, description and languages use Programmatic sort mode, so the grid's owner has
            // to do the sorting, for example with the comparer below.
            col.Width = 200;
            col.SortMode = DataGridViewColumnSortMode.Programmatic;

            col = dgv.Columns[5];
            col.Width = 200;
            col.SortMode = DataGridViewColumnSortMode.Programmatic;

            col = dgv.Columns[6];
            col.SortMode = DataGridViewColumnSortMode.Programmatic;
            // The languages column takes whatever width is left.
            col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            
            col = dgv.Columns[7];
            // The role checkbox columns are four narrow widths wide, 104 pixels at 96 DPI, and
            // their headers are centred.
            col.Width = width * 4;
            col.SortMode = DataGridViewColumnSortMode.Programmatic;
            col.Resizable = DataGridViewTriState.False;
            col.ToolTipText = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.Header.IsTranslator");
            col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

            col = dgv.Columns[8];
            col.Width = width * 4;
            col.SortMode = DataGridViewColumnSortMode.Programmatic;
            col.Resizable = DataGridViewTriState.False;
            col.ToolTipText = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.Header.IsReviewer1");
            col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

            col = dgv.Columns[9];
            col.Width = width * 4;
            col.SortMode = DataGridViewColumnSortMode.Programmatic;
            col.Resizable = DataGridViewTriState.False;
            col.ToolTipText = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Tooltip.Header.IsReviewer2");
            col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Returns whether the row should be shown, checking in this order: no filter passes
        /// everything, and any role holder or a member under AlwaysShowMembers passes at once.
        /// After that the language pair and text filters can only reject, the subvendor and
        /// server-user options can only accept, and any row still undecided is shown only if it is
        /// a member.
        /// </summary>
        public bool Matches(ProjectMemberFilterOptions filter)
        {
            if (filter == null)
            {
                return true;
            }
            
            if (isTranslator || isReviewer1 || isReviewer2)
            {
                return true;
            }
            if (Member && filter.AlwaysShowMembers)
            {
                return true;
            }

            // A row passes when one of its pairs has the filter's source language and one of the
            // filter's target languages, with both sides compared through
            // GetMainLangCodeOrFullCodeForChinese.
            if (filter.FilterByProjectLanguagePairs)
            {
                bool foundLp = false;

                if (Member && filter.AlwaysShowMembers && languagePairs.Count == 0)
                {
                    foundLp = true;
                }

                foreach (LanguagePair lp in languagePairs)
                {
                    string srcCode = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(lp.Source.LangCode);
                    if (srcCode == LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(filter.SrcLangCode))
                    {
                        string trgLang = LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(lp.Target.LangCode);
                        foreach (string testTrgLang in filter.TrgLangCodes)
                        {
                            if (trgLang == LangCodeHelper.GetMainLangCodeOrFullCodeForChinese(testTrgLang))
                            {
                                foundLp = true;
                                break;
                            }
                        }
                        if (foundLp)
                        {
                            break;
                        }
                    }
                }

                if (!foundLp)
                {
                    return false;
                }
            }

            if (filter.FilterByText)
            {
                bool gfound = false;
                // A case-insensitive substring match against the name or the description, where a
                // null description counts as empty.
                string filterText = filter.FilterText.ToLower();
                gfound |= ((myUserInfo.Description ?? string.Empty).ToLower().IndexOf(filterText) >= 0);
                gfound |= myUserInfo.Name.ToLower().IndexOf(filterText) >= 0;
                if (!gfound)
                {
                    return false;
                }
            }

            if (filter.ShowSubvendors && subvendor)
            {
                return true;
            }

            // Only Local, Oidc and AD accounts count as server users, so Desktop accounts are not
            // accepted by this option.
            if (filter.ShowServerUsers)
            {
                if (myUserInfo.OriginType == OriginType.Local ||
                    myUserInfo.OriginType == OriginType.Oidc ||
                    myUserInfo.OriginType == OriginType.AD)
                {
                    return true;
                }
            }

            // A non-member that passed every filter but was not accepted by the subvendor or
            // server-user options is hidden.
            return isMember;
        }
    }

    /// <summary>
    /// Sorts rows for the grid by the column index given at construction, with Name as the common
    /// tiebreaker.
    /// </summary>
    public class AddMemberDisplayedRecordComparer<T> : System.Collections.Generic.IComparer<T> where T : AddMemberDisplayedRecord
    {
        private readonly int sortColumnIdx;
        private readonly SortOrder sortOrder;

        public AddMemberDisplayedRecordComparer(int ColumnIdx, SortOrder so)
        {
            sortColumnIdx = ColumnIdx;
            sortOrder = so;
        }

        public int Compare(T x, T y)
        {
            // Members always come before non-members, whatever the sort order.
            if (x.Member != y.Member)
            {
                if (x.Member)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }

            int sortOrderMultiplier = 1; // SortOrder.Ascending
            if (sortOrder == SortOrder.Descending)
            {
                sortOrderMultiplier = -1;
            }

            // Sort by Name (common for all sortings)
            int compareResult = sortOrderMultiplier * SafeCompareStrings(x.Name, y.Name);

            // Every column-specific key is flipped by the multiplier and falls back to the
            // already-flipped name comparison on a tie; any column index without its own branch
            // sorts by name alone.
            if (sortColumnIdx == AddMemberDisplayedRecord.ColIdxUserDesc)
            {
                var comp = SafeCompareStrings(x.Description, y.Description);
                if (comp == 0)
                {
                    return compareResult;
                }
                else
                {
                    return comp * sortOrderMultiplier;
                }
            }
            else if (sortColumnIdx == AddMemberDisplayedRecord.ColIdxLanguages)
            {
                var comp = x.Languages.CompareTo(y.Languages);
                if (comp == 0)
                {
                    return compareResult;
                }
                else
                {
                    return comp * sortOrderMultiplier;
                }
            }
            else if (sortColumnIdx == AddMemberDisplayedRecord.ColIdxTranslatorChkBox)
            {
                // Booleans compare false before true, so in ascending order rows without the role
                // come first.
                var comp = x.Translator.CompareTo(y.Translator);
                if (comp == 0)
                {
                    return compareResult;
                }
                else
                {
                    return comp * sortOrderMultiplier;
                }
            }
            else if (sortColumnIdx == AddMemberDisplayedRecord.ColIdxReviewer1ChkBox)
            {
                var comp = x.Reviewer1.CompareTo(y.Reviewer1);
                if (comp == 0)
                {
                    return compareResult;
                }
                else
                {
                    return comp * sortOrderMultiplier;
                }
            }
            else if (sortColumnIdx == AddMemberDisplayedRecord.ColIdxReviewer2ChkBox)
            {
                var comp = x.Reviewer2.CompareTo(y.Reviewer2);
                if (comp == 0)
                {
                    return compareResult;
                }
                else
                {
                    return comp * sortOrderMultiplier;
                }
            }

            return compareResult;
        }

        /// <summary>
        /// Treats null as an empty string so that rows missing a name or description sort first in
        /// ascending order.
        /// </summary>
        private static int SafeCompareStrings(string s1, string s2)
        {
            if (s1 == null) s1 = "";
            if (s2 == null) s2 = "";

            return s1.CompareTo(s2);
        }
    }
}
