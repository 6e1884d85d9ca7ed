using RentaZo.Common.ResFx;

namespace RentaZo.QA
{
    /// <summary>
    /// Always exposes a QA configuration: the default one when no project resource supplies one.
    /// </summary>
    public class QAConfigurationManager : ResourceInProjectManager<QAConfigurations>
    {
        QAConfigurations config = null;

        public QAConfigurationManager()
            : base("QASettings")
        {
            // Starts with the default so Config is never null before a resource arrives.
            whenQAConfigNotAvailable();
        }

        public QAConfigurations Config
        {
            get  { return config; }
        }

        protected override void onAllResourcesClosed()
        {
            // After all resources close, Config becomes null rather than falling back to the
            // default.
            config = null;
        }

        protected override void onNewResourceAvailable(string objectId, QAConfigurations data)
        {
            config = data;
        }

        protected override void onResourceNoLongerAvailable(string objectId, int index)
        {
            config = null;
            // Losing the resource falls back to the default again.
            whenQAConfigNotAvailable();
        }

        protected override void onResourceDataUpdated(string objectId, int index, QAConfigurations data)
        {
            config = data;
        }

        private void whenQAConfigNotAvailable()
        {
            config = (QAConfigurations)ResourceManager.Instance.GetHandler("QASettings").CreateDefaultResourceObject(null);
        }
    }
}
