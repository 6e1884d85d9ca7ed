/*
 * Provides one process-wide pool of Word application objects. The base pool is constructed with
 * the name "winword", and this subclass supplies its factory, which wraps each new Word instance
 * in an ApplicationClassWrapper. Code that gets an application from the pool therefore casts the
 * result to that wrapper type.
 */
using RentaZo.DocConverterFramework.Sdk;
using Word = Microsoft.Office.Interop.Word;

namespace RentaZo.DocConverters.WordInteropWrappers;

public class WordApplicationPool : OfficeApplicationPool
{
    /// <summary>
    /// Lazy creation under a lock, so only one pool is built.
    /// </summary>
    private static WordApplicationPool _instance;

    private static readonly object _instanceLock = new object();

    public static WordApplicationPool Instance
    {
        get
        {
            // Taking the lock on every read ensures two threads that both find _instance null
            // cannot each build a pool.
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
    /// The constructor is private, so Instance is the only way to obtain a pool.
    /// </summary>
    private WordApplicationPool() : base("winword") { }

    protected override object createOfficeApplicationClass()
    {
        return new ApplicationClassWrapper(new Word.ApplicationClass());
    }
}
