/*
 * Keeps the QA configuration currently in effect for the project. It tracks the resource
 * registered under "QASettings" and takes its data whenever that resource appears or is updated.
 * When the resource is removed, or all resources close, it falls back to the default object
 * created by that resource's handler. The constructor loads the default at once, so one is in
 * place before any resource arrives.
 */
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.QA;

namespace RentaZo.TranslationEnvironment.QA
{
    public class QAConfigurationManager : RentaZo.Controls.ResourceInProjectManager<QAConfigurations>
    {
        private QAConfigurations config;

        public QAConfigurationManager(): base("QASettings")
        {
            whenQAConfigNotAvailable();
        }

        public QAConfigurations Config
        {
            get { return config; }
        }

        /// <summary>
        /// As with the removal of a single resource, closing all resources falls back to the default.
        /// </summary>
        protected override void onAllResourcesClosed()
        {
            config = null;
            whenQAConfigNotAvailable();
        }

        protected override void onNewResourceAvailable(string objectId, QAConfigurations data)
        {
            config = data;
        }

        protected override void onResourceNoLongerAvailable(string objectId, int index)
        {
            config = null;
            whenQAConfigNotAvailable();
        }

        protected override void onResourceDataUpdated(string objectId, int index, QAConfigurations data)
        {
            config = data;
        }

        private void whenQAConfigNotAvailable()
        {
            // The handler is looked up by the same "QASettings" key passed to the base
            // constructor.
            IResourceHandler removedHandler = ResourceManager.Instance.GetHandler("QASettings");

            // The default is created with a null ResourceInfo.
            config = (QAConfigurations)removedHandler.CreateDefaultResourceObject((ResourceInfo)null);
        }
    }
}
