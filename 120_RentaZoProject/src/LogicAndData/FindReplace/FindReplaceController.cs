using System.Linq;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Controls.FindReplace;
using RentaZo.Controls.FindReplace.Model;
using RentaZo.Controls.Grids;
using RentaZo.Controls.WPF;
using RentaZo.Project.Dialogs.FindReplace;
using RentaZo.Project.LogicAndData.FindReplace;

namespace RentaZo.Project
{
    /// <summary>
    /// Written from its callers (no part holds it; the command handlers): the one find/replace window
    /// of the application, opened in find or replace mode, closed on Escape, and find-next with the
    /// last used options.
    /// </summary>
    public partial class FindReplaceController
    {
        public static FindReplaceController Instance { get; } = new FindReplaceController();

        private readonly FindReplaceModel model = FindReplaceModel.Instance;

        private FindReplaceWindowBase window;

        private FindReplaceController()
        {
        }

        public void OpenFind(FindAndReplaceMode mode)
        {
            model.ReplaceEnabled = false;
            open(mode);
        }

        public void OpenReplace(FindAndReplaceMode mode)
        {
            model.ReplaceEnabled = true;
            open(mode);
        }

        /// <summary>
        /// Closes the open find window; false when none is open or it refused to close (busy).
        /// </summary>
        public bool CloseFindWindow()
        {
            if (window == null)
            {
                return false;
            }
            window.Close();
            return window == null;
        }

        /// <summary>
        /// Finds the next hit of the last searched text in the active document, from the end of the
        /// selection, wrapping around to the start where the document allows it.
        /// </summary>
        public void FindNextWithDefaultOptions()
        {
            ISearchable document = MainWindowManager.Instance.ActiveDocument as ISearchable;
            string text = model.CurrentFindText;
            if (document == null || string.IsNullOrEmpty(text))
            {
                return;
            }

            FindPosition from = document.GridPositionToFindPosition(document.SelectionEndPosition ?? document.SearchPosition);
            FindSettings settings = new FindSettings
            {
                CaseSensitive = model.CaseSensitivityEnabled,
                MatchType = model.SelectedMatchType,
                IsRegex = model.RegexEnabled,
                ExpandedTags = model.ExpandTagsToText,
                FindWhere = model.SelectedFindWhereScopes.ToList(),
                StartPosition = from
            };

            document.StartSearch(false, false);
            try
            {
                FindNextExecuter executer = new FindNextExecuter(document);
                FindResult result = executer.FindNext(text, settings);
                if (result.IsNotFound && document.CanWrapAround && from != null)
                {
                    settings.StartPosition = null;
                    settings.UpperLimit = from;
                    result = executer.FindNext(text, settings);
                }
                if (!result.IsNotFound)
                {
                    document.ShowMatch(result);
                }
            }
            finally
            {
                document.EndOfFindReplaceOperation();
            }
        }

        private void open(FindAndReplaceMode mode)
        {
            model.LastOpenedMode = mode;
            if (window != null)
            {
                window.ActivateAndRefresh();
                return;
            }

            // The advanced find/replace window stands in no part: both modes open the quick window,
            // whose panel switches to the advanced view itself.
            window = new QuickFindWindow(model);
            window.Closed += (s, e) => window = null;
            Form owner = MainWindowManager.Instance.ActiveCommandControl?.FindForm();
            if (owner != null)
            {
                window.ShowWithOwner(owner);
            }
            else
            {
                window.Show();
            }
        }
    }
}
