/*
 * Keeps the single LQA model built from the project's "LQA" resource data and hands it to callers.
 * The base resource manager calls the four overrides as resources appear, change, go away or all
 * close, and each one either rebuilds the cached model from the serialized data or clears it.
 * Model returns the cached model, or the default empty model while nothing is cached, and
 * HasAssignmedModel tells these two cases apart.
 */
using RentaZo.CoreStructures;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;

namespace RentaZo.TranslationEnvironment.LQA
{
    /// <summary>
    /// This class is used to access LQA Models and LQA resources that are assigned to a document.
    /// </summary>
    public class LQAManager : RentaZo.Controls.ResourceInProjectManager<XMLSerializedLQAModel>, ILqaManager
    {
        #region private members
        private LQAModel lqaModel;
        private RentaZo.Common.ResFx._Reconsider_.IProjectResourceRegistry lqaResources;
        #endregion

        #region constructor
        public LQAManager(RentaZo.Common.ResFx._Reconsider_.IProjectResourceRegistry lqaResources) : base("LQA")
        {
            this.lqaResources = lqaResources;
        }
        #endregion
        #region IResourceInProjectManager
        protected override void onAllResourcesClosed()
        {
            lqaModel = null;
        }

        protected override void onNewResourceAvailable(string objectId, XMLSerializedLQAModel data)
        {
            // A new or updated resource replaces the cache outright, so whichever resource was
            // reported last wins, whatever its objectId.
            lqaModel = data.GetLQAModel();
        }

        protected override void onResourceDataUpdated(string objectId, int index, XMLSerializedLQAModel data)
        {
            lqaModel = data.GetLQAModel();
        }

        protected override void onResourceNoLongerAvailable(string objectId, int index)
        {
            // The objectId and index are not checked, so the removal of any resource clears the
            // cached model.
            lqaModel = null;
        }
        #endregion

        /// <summary>
        /// true, if there is an assigned LQA model.
        /// </summary>
        public bool HasAssignmedModel
        {
            get
            {
                return lqaModel != null;
            }
        }

        public LQAModel Model
        {
            get
            {
                if(lqaModel!=null)
                {
                    return lqaModel;
                }
                return LQAModel.GetDefaultEmptyModel();
            }
        }
    }
}
