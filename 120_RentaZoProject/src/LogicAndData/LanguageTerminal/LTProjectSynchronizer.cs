/*
 * Coalesces sync requests for one project document into a single background task. SyncLT sets a
 * request flag under the lock and starts taskBody only when no task is running. taskBody clears
 * the flag, runs doSync, and then under the same lock either ends and clears syncTask when no new
 * request arrived, or loops. So any number of calls made during a run lead to one further run, not
 * one run each.
 */
namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
    #region Imports and Using Directives

    using System.ServiceModel;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using RentaZo.Common.LanguageTerminal.Proxies;

    #endregion Imports and Using Directives

    // encapsulates all logic of syncing a rentaZo project with a Language Terminal project
    internal class LTProjectSynchronizer
    {
        #region Fields (4)

        private ProjectDocument pdoc;
        private bool syncRequested = false;
        private Task syncTask = null;
        private object syncObject = new object();

        #endregion Fields

        #region Constructors (1)

        public LTProjectSynchronizer(ProjectDocument projectDocument)
        {
            pdoc = projectDocument;
        }

        #endregion Constructors

        #region Methods (3)

        // Public Methods (1)

        public void SyncLT()
        {
            lock (syncObject)
            {
                syncRequested = true;
                if (syncTask == null)
                {
                    syncTask = Task.Factory.StartNew(taskBody);
                }
            }
        }

        // Private Methods (2)

        private void taskBody()
        {
            while (true)
            {
                syncRequested = false;
                doSync();
                lock (syncObject)
                {
                    if (!syncRequested)
                    {
                        syncTask = null;
                        break;
                    }
                }
            }
        }

        private void doSync()
        {
            // A closing project gets UpdateLTProject, an open one SyncWithLT; both return at once
            // when the document has no linked LT project.
            if (pdoc.GetTranslationDocumentProjectContext().IsProjectClosing)
            {
                LanguageTerminalProjectManager.UpdateLTProject(pdoc);
            }
            else
            {
                LanguageTerminalProjectManager.SyncWithLT(pdoc);
            }
        }

        #endregion Methods
    }
}
