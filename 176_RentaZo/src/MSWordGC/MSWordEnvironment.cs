using RentaZo.GCInterfaces;

namespace RentaZo.MSWordGC
{
    /// <summary>
    /// Fixed-language IEnvironment implementation; UILang is read-only and never changes after
    /// construction.
    /// </summary>
    public class MSWordEnvironment : IEnvironment
    {
        #region IEnvironment Members

        /// <summary>
        /// Note: localization support is not implemented, it is a placeholder
        /// </summary>
        private string uiLang = "eng";

        /// <summary>
        /// Always returns "eng", since nothing in this class assigns uiLang after initialization.
        /// </summary>
        public string UILang
        {
            get
            {
                return uiLang;
            }
        }

        #endregion
    }
}
