/*
 * Wraps one translation job as a leaf of the CMS Gateway job tree. It exposes the job's ID,
 * localized status, last action time and attached project for display and sorting, and answers
 * selection propagation through a predicate handed down from the connection.
 */
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Networking.Common.CMSGateway;
using System;

namespace RentaZo.Project.ServerProject.CMSGateway
{
    public class CGTranslationJobViewModel : CGJobListViewItemViewModelBase
    {
        #region Private fields

        private readonly Predicate<CGTranslationJob> isSelectionPropagatedToJob;
        #endregion

        #region Constructor

        public CGTranslationJobViewModel(CGJobListViewModel listViewModel, CGTranslationJob model, CGJobListViewItemViewModelBase parent, Predicate<CGTranslationJob> isSelectionPropagatedToJob)
            : base(listViewModel, model.Name, NodeTypeEnum.DataItem, model, parent)
        {
            this.isSelectionPropagatedToJob = isSelectionPropagatedToJob;
        }

        #endregion

        #region Public properties

        public CGTranslationJob TranslationJob => model as CGTranslationJob;

        public override int? ID => TranslationJob.TranslationJobId;

        /// <summary>
        /// Text is looked up by the enum name, while SortableStatus gives the numeric enum value
        /// for ordering.
        /// </summary>
        public override object Status => RentaZoResourceManager.Instance.GetTrickyString($"CGTranslationJobStatus.{TranslationJob.Status.ToString()}");
        public override int? SortableStatus => (int)TranslationJob.Status;

        /// <summary>
        /// DateTime.MinValue is shown as an empty cell; the sortable value keeps the raw time, so
        /// such jobs sort first in ascending order.
        /// </summary>
        public override string LastAction => TranslationJob.LastAction != DateTime.MinValue ? TranslationJob.LastAction.ToLocalTime().ToString() : string.Empty;
        public override DateTime SortableLastAction => TranslationJob.LastAction;

        /// <summary>
        /// Null when no document is attached; AssignedProjectHelper treats null as an unattached
        /// job.
        /// </summary>
        public override string AssignedProject => TranslationJob.AttachedMqDocument?.ParentProject.Name;

        #endregion

        /// <summary>
        /// Asks the shared predicate about this job's model instead of keeping its own state.
        /// </summary>
        protected override bool isManuallySelectedPropagatedToThis() => isSelectionPropagatedToJob(TranslationJob);

        #region Public methods

        public bool FilterByItemName(string itemName)
        {
            return Name.ToLower().Contains(itemName);
        }

        /// <summary>
        /// Mixes the parent's hash with the job ID, so the same job ID hashes differently under
        /// different parents.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 19;

            if (HasParent)
            {
                hash = hash * 31 + parent.GetHashCode();
            }

            hash = hash * 31 + (model as CGTranslationJob).TranslationJobId.GetHashCode();

            return hash;
        }

        #endregion
    }
}
