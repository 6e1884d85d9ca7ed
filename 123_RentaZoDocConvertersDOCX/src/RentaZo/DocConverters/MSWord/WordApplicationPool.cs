/*
 * Provides one lazily created, process-wide pool that passes "winword" to its base class and
 * supplies Word Interop application objects when the base pool calls its factory override.
 */
using Microsoft.Office.Interop.Word;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MSWord
{
    public class WordApplicationPool : OfficeApplicationPool
    {
        private static WordApplicationPool _instance = null;
        private static readonly object _instanceLock = new object();
        public static WordApplicationPool Instance {
            get 
            { 
                // Taking the lock on every read means concurrent first calls still create only one
                // pool.
                lock (_instanceLock)
                {
                    if (_instance == null) 
                    { 
                        _instance = new WordApplicationPool(); 
                    } 
                    return _instance; 
                }
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to obtain a pool.
        /// </summary>
        private WordApplicationPool()
            : base("winword")
        {
        }

        protected override object createOfficeApplicationClass()
        {
            return new ApplicationClass();
        }
    }
}
