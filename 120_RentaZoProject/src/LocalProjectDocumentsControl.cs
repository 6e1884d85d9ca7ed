using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Project
{
    /// <summary>
    /// The Translations page of the local project's window: the translation document list and the
    /// view list, each on its own tab. CategoryPageHandler creates it; ProjectControl fills it.
    /// </summary>
    public class LocalProjectDocumentsControl : UserControl, ISelectableCategoryTabPage
    {
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };

        internal LocalProjectSourceFilesControl Documents { get; } = new LocalProjectSourceFilesControl { Dock = DockStyle.Fill };

        internal LocalProjectViewsControl Views { get; } = new LocalProjectViewsControl { Dock = DockStyle.Fill };

        internal bool IsViewsActive => tabs.SelectedIndex == 1;

        public LocalProjectDocumentsControl()
        {
            tabs.TabPages.Add(new TabPage(RentaZoResourceManager.Instance.GetString("Project.Translations")));
            tabs.TabPages.Add(new TabPage(RentaZoResourceManager.Instance.GetString("Project.Views")));
            tabs.TabPages[0].Controls.Add(Documents);
            tabs.TabPages[1].Controls.Add(Views);
            Controls.Add(tabs);
        }

        internal void Initialize(ProjectDocument projectDocument)
        {
            Documents.Initialize(projectDocument);
            Views.Initialize(projectDocument);
        }

        internal void ShowViews(bool views)
        {
            tabs.SelectedIndex = views ? 1 : 0;
        }

        public void BeforeSelected()
        {
        }

        public void AfterSelected()
        {
            (IsViewsActive ? Views : Documents).FocusDocumentGrid();
        }

        public void OnUnselected()
        {
        }
    }
}
