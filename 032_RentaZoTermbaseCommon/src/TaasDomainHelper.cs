/*
 * Process-wide singleton, created in the static constructor, that holds a TaaS domain tree and
 * turns domain ids into names through it.
 */
using System;
using RentaZo.CoreStructures;
using RentaZo.TBInterfaces.Taas;

namespace RentaZo.Termbase.Common
{
	public class TaasDomainHelper
	{
		#region private attributes
		private static readonly TaasDomainHelper instance;
		private TaasDomainTree taasDomainTree;
		#endregion

		#region private methods
		static TaasDomainHelper()
		{
			instance = new TaasDomainHelper();
		}

		private TaasDomainHelper()
		{
		}
		#endregion

		#region public properties
		public static TaasDomainHelper Instance
		{
			get { return instance; }
		}
		#endregion

		#region public methods
		/// <summary>
		/// Each call replaces the tree; passing null brings back empty-name results.
		/// </summary>
		public void SetTaasDomainTree(TaasDomainTree domainTree)
		{
			taasDomainTree = domainTree;
		}
		public string GetDomainName(string domainId)
		{
			// With no tree set, every id maps to an empty string instead of throwing.
			if (taasDomainTree == null)
			{
				// no connection to TaaS or access is not granted to domains
				return String.Empty;
			}

			return taasDomainTree.GetDomainName(domainId);
		}
		#endregion
	}
}
