/*
 * Keeps the two export path rules of a project, one under the id "File" and one under "Folder",
 * and hands them to callers. OpenAllResources looks each id up in the registry and opens it. After
 * that, the base class reports changes through the three callbacks, which store the data in
 * fileRule or folderRule or reset it to the shared default. Both getters refresh through the base
 * class before reading. Whenever a rule is missing or all resources are closed, the default
 * template rule is used.
 */
using RentaZo.Common.ResFx._Reconsider_;
using RentaZo.Controls;
using RentaZo.Project.ExportPath;
using System;

namespace RentaZo.Project.LogicAndData.ExportPath
{
    using ExportPathRule = RentaZo.Project.ExportPath.ExportPathRule;
    /// <summary>
    /// Class for managing PTN objects, and providing access to the best PTN
    /// to the rest of the program.
    /// </summary>
    public class ExportPathRulesManager : ResourceInProjectManager<ExportPathRule>
    {
        /// <summary>
        /// The base class gets the "PathRules" name, and until a rule is opened both getters return
        /// the default rule.
        /// </summary>
        public ExportPathRulesManager()
            : base("PathRules")
        {
            fileRule = defaultRule;
            folderRule = defaultRule;
        }

        /// <summary>
        /// Gets the best PTN rule for ptn rule that makes convert tasks.
        /// </summary>
        public ExportPathRule FileExportPathRule
        {
            get
            {
                // Refreshing first lets any callback that the refresh triggers replace fileRule
                // before it is read.
                RefreshResources();
                return fileRule;
            }
        }


        public ExportPathRule FolderExportPathRule
        {
            get
            {
                RefreshResources();
                return folderRule;
            }
        }

        public static ExportPathRule DefaultRule => defaultRule;

        /// <summary>
        /// A new array is built on each call. These strings are the ids the callbacks compare
        /// against, so adding a kind here also needs a branch in each callback.
        /// </summary>
        public static string[] ResourceTypeStrings => new[] { "File", "Folder" };


        /// <summary>
        /// For the initial opening of PTNs (e.g. when the project is created/opened), this is the function to call.
        /// </summary>
        public void OpenAllResources(IProjectResourceRegistry resourceRegistry)
        {
            // Opening twice is refused, because a non-empty resources collection means rules are
            // already loaded.
            if (resources.Count > 0)
            {
                throw new InvalidOperationException("The resources seem to have already been openned.");
            }
            foreach (string resourceTypeString in ResourceTypeStrings)
            {
                var resourceRef = resourceRegistry.GetSingleResource(resourceTypeString);
                // When opening fails the rule is left as it was, which after construction is the
                // default.
                if (tryOpenAndGetResource(resourceRef, resourceTypeString, false, out var newData))
                {
                    onNewResourceAvailable(resourceTypeString, newData);
                }
            }
        }

        #region ResourceInProjectManager<ExportPathRule> members

        public override void OpenAllResources(IProjectResourceRegistry resourceRegistry, string objectId)
        {
            throw new NotSupportedException("call other overload of the function");
        }

        protected override void onNewResourceAvailable(string objectId, ExportPathRule data)
        {
            if (objectId == "File")
            {
                fileRule = data;
                return;
            }
            if (objectId == "Folder")
            {
                folderRule = data;
                return;
            }

            // Only "File" and "Folder" are valid ids; any other id throws, here and in the two
            // callbacks below.
            throw new ApplicationException();
        }

        protected override void onResourceNoLongerAvailable(string objectId, int index)
        {
            if (objectId == "File")
            {
                fileRule = defaultRule;
                return;
            }
            if (objectId == "Folder")
            {
                folderRule = defaultRule;
                return;
            }

            throw new ApplicationException();
        }

        protected override void onResourceDataUpdated(string objectId, int index, ExportPathRule data)
        {
            if (objectId == "File")
            {
                fileRule = data;
                return;
            }
            if (objectId == "Folder")
            {
                folderRule = data;
                return;
            }

            throw new ApplicationException();
        }

        protected override void onAllResourcesClosed()
        {
            fileRule = defaultRule;
            folderRule = defaultRule;
        }

        #endregion ResourceInProjectManager<ExportPathRule> members

        /// <summary>
        /// Shared by all instances and built once in the static constructor; both fields fall back
        /// to this same object.
        /// </summary>
        private static readonly ExportPathRule defaultRule;

        private ExportPathRule fileRule;
        private ExportPathRule folderRule;

        static ExportPathRulesManager()
        {
            defaultRule = new ExportPathRule(@"<OrigPathAbs>\<TrgLangIso3>\<OrigFileName>.<OrigFileExt>");
        }
    }
}
