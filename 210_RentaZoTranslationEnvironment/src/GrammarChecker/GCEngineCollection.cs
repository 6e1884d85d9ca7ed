/*
 * Wraps a fixed set of grammar-checker engine descriptions that callers can enumerate but cannot
 * add to or remove from.
 */
using System.Collections.Generic;
using RentaZo.GCInterfaces;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment.GrammarChecker
{
	public class GCEngineCollection : IEnumerable<GCEngineInfo>
	{
		private List<GCEngineInfo> engineInfos;

		public GCEngineCollection(IEnumerable<GCEngineInfo> engines)
		{
			// The list constructor copies the engines once, so later changes to the source
			// sequence do not show here.
			engineInfos = new List<GCEngineInfo>(engines);
		}

		#region IEnumerable<GCEngineInfo> Members

		public IEnumerator<GCEngineInfo> GetEnumerator()
		{
			return this.engineInfos.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion
	}
}
