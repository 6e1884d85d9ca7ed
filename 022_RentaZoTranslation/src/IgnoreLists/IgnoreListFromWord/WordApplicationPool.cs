/*
 * Supplies one shared pool that creates Word.ApplicationClass objects for the base
 * OfficeApplicationPool, plus a helper that releases such COM objects.
 */
using System;
using RentaZo.DocConverterFramework.Sdk;
using Word = Microsoft.Office.Interop.Word;

namespace RentaZo.Translation.IgnoreLists.IgnoreListFromWord
{
	/// <summary>
	/// Lazily created singleton pool of Word automation instances, created under a lock.
	/// </summary>
	class WordApplicationPool : OfficeApplicationPool
	{
		private static WordApplicationPool _instance = null;
		private static readonly object _instanceLock = new object();

		public static WordApplicationPool Instance
		{
			get
			{
				// The lock makes concurrent first accesses create only one pool.
				lock (_instanceLock)
				{
					if (_instance == null)
						_instance = new WordApplicationPool();

					return _instance;
				}
			}
		}

		private WordApplicationPool() : base("winword")
		{
		}

		protected override object createOfficeApplicationClass()
		{
			return new Word.ApplicationClass();
		}

		/// <summary>
		/// Every exception from ReleaseComObject is swallowed, including the one for a null
		/// argument, so it can be called from finally blocks.
		/// </summary>
		public static void ReleaseWordAppObject(object o)
		{
			try
			{
				System.Runtime.InteropServices.Marshal.ReleaseComObject(o);
			}
			catch (Exception)
			{
			}
			finally
			{
				o = null;
			}
		}
	}
}
