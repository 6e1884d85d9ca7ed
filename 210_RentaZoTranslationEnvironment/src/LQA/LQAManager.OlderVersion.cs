using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.CoreStructures;
using Bridarix.Utils.GUI;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.LQA
{
    /// <summary>
    /// Keeps track of the assigned LQA model of TE documents and gives access to it to other components.
    /// </summary>
    public class LQAManager : ResourceInProjectManager<XMLSerializedLQAModel>
    {
        /// <summary>
        /// Null while no model is assigned; Model then returns the default empty model instead.
        /// </summary>
        LQAModel lqaModel;
        ProjectResourceRegistry lqaResources;

        /// <summary>
        /// Creeate a new LQAManager.
        /// </summary>
        /// <param name="lqaResources">The model data bank of the current project.</param>
        public LQAManager(ProjectResourceRegistry lqaResources)
            : base("LQA")
        {
            this.lqaResources = lqaResources;
        }

        protected override void onAllResourcesClosed()
        {
            lqaModel = null;
        }

        protected override void onNewResourceAvailable(string objectId, XMLSerializedLQAModel data)
        {
            // Each notification replaces the held model, so the last one received wins.
            lqaModel = data.GetLQAModel();
        }

        protected override void onResourceDataUpdated(string objectId, int index, XMLSerializedLQAModel data)
        {
            lqaModel = data.GetLQAModel();
        }

        protected override void onResourceNoLongerAvailable(string objectId, int index)
        {
            // Cleared whatever objectId or index is removed, since only one model is tracked per
            // project.
            lqaModel = null;
        }

        /// <summary>
        /// True if there is a current LQA model assigned to the project.
        /// </summary>
        public bool HasAssignmedModel { get { return lqaModel != null; } }

        /// <summary>
        /// The current LQA model.
        /// </summary>
        public LQAModel Model { get { return lqaModel ?? LQAModel.GetDefaultEmptyModel(); } }
    }
}
