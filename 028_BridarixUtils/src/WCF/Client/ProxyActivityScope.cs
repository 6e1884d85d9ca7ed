using System;

// Use: An object that is used within `using` statement

// Tag: RAII

namespace Bridarix.Utils.WCF.Client
{
    /// <summary>
    /// Ties BeginUse to construction and EndUse to Dispose, so a using block brackets one period of
    /// activity on the source.
    /// </summary>
    class ProxyActivityScope : IDisposable
    {
        public ProxyActivityScope(ISupportActivity source)
        {
            this.source = source;
            source.BeginUse();
        }

        private ISupportActivity source;


        #region IDisposable Members

        public void Dispose()
        {
            source.EndUse();
        }

        #endregion
    }
}
