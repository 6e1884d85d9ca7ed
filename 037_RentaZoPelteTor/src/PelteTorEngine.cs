using System.Drawing;
using RentaZo.MTInterfaces;

namespace RentaZo.PelteTor
{
    /// <summary>
    /// Engine of the language pair of the chosen system; its sessions translate with the account's provider.
    /// </summary>
    internal class PelteTorEngine : IEngine
    {
        private readonly string srcLangName;
        private readonly string trgLangName;
        private readonly IEnvironment environment;

        public PelteTorEngine(string srcLangName, string trgLangName, IEnvironment environment)
        {
            this.srcLangName = srcLangName;
            this.trgLangName = trgLangName;
            this.environment = environment;
        }

        public bool SupportsFuzzyCorrection => false;

        public Image SmallIcon => Image.FromStream(typeof(PelteTorEngine).Assembly.GetManifestResourceStream("RentaZo.PelteTor.PelteTorIcon.bmp"));

        public ISession CreateSession() => new PelteTorSession(PelteTorHelper.Instance.Provider, PelteTorHelper.Instance.Settings);

        public void SetProperty(string name, string value)
        {
        }

        public void Dispose()
        {
        }
    }
}
