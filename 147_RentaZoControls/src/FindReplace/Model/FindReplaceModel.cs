/*
 * Keeps the find and replace form state in one shared instance: current texts, recent-text lists
 * kept apart for plain and regex searches, option flags and selected field scopes. The private
 * constructor seeds this state from UserApplicationData once, during type initialization, and
 * SaveData writes it back and then calls saveUserAppData to commit it. Match type, scope, replace
 * mode and last opened mode live only in memory and start at their defaults on each run.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;

using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.Controls.FindReplace.Helpers;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Common;

namespace RentaZo.Controls.FindReplace.Model
{
    /// <summary>
    /// Provides access to the current state of the find and replace.
    /// </summary>
    public class FindReplaceModel
    {
        public static FindReplaceModel Instance { get; } = new FindReplaceModel();

        private FindReplaceModel()
        {
            UserApplicationData appData = UserApplicationData.Instance;

            ExpandTagsToText = appData.FindFormExpandTagsToText;
            RegexEnabled = appData.FindFormIsRegex;
            CaseSensitivityEnabled = appData.FindFormIsCaseSensitive;
            // Stored inverted: the persisted flag is FindFormDontSpoilFormatting, so true on disk
            // means false here, and SaveData flips it back.
            ReplaceFormattedEnabled = !appData.FindFormDontSpoilFormatting;
            
            // Only Comment and ContextId are restored; any other find-where scope starts
            // unselected, and SaveData writes back only these two.
            if (appData.FindFormSearchInComments)
            {
                SelectedFindWhereScopes.Add(FindWhereScope.Comment);
            }
            if (appData.FindFormSearchInContextIds)
            {
                SelectedFindWhereScopes.Add(FindWhereScope.ContextId);
            }
            
            loadRecentList(RecentFindList, appData.FindFormRecentFindTexts);
            loadRecentList(RecentFindListRegex, appData.FindFormRecentFindTextsRegex);
            // With regex on, the first regex entry wins; if that list is empty the first plain
            // entry is used, and if both lists are empty the text stays "".
            if (RegexEnabled && RecentFindListRegex.Count > 0)
            {
                CurrentFindText = RecentFindListRegex[0];
            }
            else if (RecentFindList.Count > 0)
            {
                CurrentFindText = RecentFindList[0];
            }
            
            // Same selection rule as for the find text, applied to the replace lists.
            loadRecentList(RecentReplaceList, appData.FindFormRecentReplaceTexts);
            loadRecentList(RecentReplaceListRegex, appData.FindFormRecentReplaceTextsRegex);
            if (RegexEnabled && RecentReplaceListRegex.Count > 0)
            {
                CurrentReplaceText = RecentReplaceListRegex[0];
            }
            else if (RecentReplaceList.Count > 0)
            {
                CurrentReplaceText = RecentReplaceList[0];
            }
        }

        /// <summary>
        /// Starts as "" so bindings see an empty string rather than null until a recent entry or
        /// the user sets it.
        /// </summary>
        public string CurrentFindText { get; set; } = "";
        public ObservableCollection<string> RecentFindList { get; } = new ObservableCollection<string>();
        public ObservableCollection<string> RecentFindListRegex { get; } = new ObservableCollection<string>();
        /// <summary>
        /// A set, so adding the same scope twice has no effect.
        /// </summary>
        public HashSet<FindWhereScope> SelectedFindWhereScopes { get; } = new HashSet<FindWhereScope>();

        public string CurrentReplaceText { get; set; } = "";
        public ObservableCollection<string> RecentReplaceList { get; } = new ObservableCollection<string>();
        public ObservableCollection<string> RecentReplaceListRegex { get; } = new ObservableCollection<string>();
        
        public bool ExpandTagsToText { get; set; }
        /// <summary>
        /// Neither loaded nor saved, so it starts at the enum's default value each run;
        /// SelectedScope below behaves the same way.
        /// </summary>
        public FindMatchType SelectedMatchType { get; set; }
        public bool RegexEnabled { get; set; }
        public bool CaseSensitivityEnabled { get; set; }
        public UserFriendlyScopeNames SelectedScope { get; set; }
        /// <summary>
        /// Not persisted; QuickFindControl reads it to decide which shortcut opens the advanced
        /// view.
        /// </summary>
        public bool ReplaceEnabled { get; set; }
        public bool ReplaceFormattedEnabled { get; set; }

        /// <summary>
        /// Null until a mode is recorded; it is not persisted.
        /// </summary>
        public FindAndReplaceMode? LastOpenedMode { get; set; }

        /// <summary>
        /// Copies the recent lists and flags into the user data object and only then calls
        /// saveUserAppData, so every value set before that call is included in the save.
        /// </summary>
        public void SaveData()
        {
            UserApplicationData appData = UserApplicationData.Instance;

            saveRecentList(RecentFindList, appData.FindFormRecentFindTexts);
            saveRecentList(RecentFindListRegex, appData.FindFormRecentFindTextsRegex);

            saveRecentList(RecentReplaceList, appData.FindFormRecentReplaceTexts);
            saveRecentList(RecentReplaceListRegex, appData.FindFormRecentReplaceTextsRegex);

            appData.FindFormExpandTagsToText = ExpandTagsToText;
            appData.FindFormIsRegex = RegexEnabled;
            appData.FindFormIsCaseSensitive = CaseSensitivityEnabled;
            appData.FindFormDontSpoilFormatting = !ReplaceFormattedEnabled;
            appData.FindFormSearchInComments = SelectedFindWhereScopes.Contains(FindWhereScope.Comment);
            appData.FindFormSearchInContextIds = SelectedFindWhereScopes.Contains(FindWhereScope.ContextId);

            appData.saveUserAppData();
        }

        /// <summary>
        /// Walks the list back to front, so the first entry is the last one handed to
        /// AddAndSetLast; for example, [a, b, c] is added as c, then b, then a.
        /// </summary>
        private void saveRecentList(ObservableCollection<string> currentList, StringRecentList persistedList)
        {
            foreach (var itemString in currentList.Reverse().ToList())
            {
                persistedList.AddAndSetLast(itemString);
            }
        }

        /// <summary>
        /// Appends in persisted order without clearing; the constructor calls it only on freshly
        /// created, empty collections.
        /// </summary>
        private void loadRecentList(ObservableCollection<string> currentList, StringRecentList persistedList)
        {
            foreach (var itemString in persistedList.Strings)
            {
                currentList.Add(itemString);
            }
        }
    }
}
