using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Holds the meta values assigned to a certain meta-data scope.
	/// </summary>
	[Serializable]
	public class TBMetaData
	{
		/// <summary>
		/// Pairs of meta definitions and values
		/// </summary>
		List<TBMetaInfo> metaInfos;

		/// <summary>
		/// Scope of meta data
		/// </summary>
		TBMetaScope metaScope;

		/// <summary>
		/// Creates a new instance, with t he Entry scope.
		/// </summary>
		public TBMetaData()
		{
			// The parameterless constructor defaults to Entry scope; language items must pass
			// Language explicitly.
			this.metaScope = TBMetaScope.Entry;
			this.metaInfos = new List<TBMetaInfo>();
		}

		/// <summary>
		/// Creates a new instance, with the given scope.
		/// </summary>
		/// <param name="metaScope">Meta-data scope for the new object.</param>
		public TBMetaData(TBMetaScope metaScope)
		{
			this.metaScope = metaScope;
			this.metaInfos = new List<TBMetaInfo>();
		}

		public TBMetaData(TBMetaScope metaScope, List<TBMetaInfo> metaInfos)
		{
			this.metaScope = metaScope;
			// Keeps the caller's list, not a copy, and a null list is accepted here; Clone would
			// then throw.
			this.metaInfos = metaInfos;
		}

		/// <summary>
		/// List of meta infos.
		/// </summary>
		public List<TBMetaInfo> MetaInfos
		{
			get { return this.metaInfos; }
		}

		/// <summary>
		/// Scope of meta data
		/// </summary>
		public TBMetaScope MetaScope
		{
			get { return this.metaScope; }
		}

		/// <summary>
		/// Clones the TBMetaData object
		/// </summary>
		/// <returns>Returns the cloned object</returns>
		public TBMetaData Clone()
		{
			// Deep copy: each meta info is cloned, and the scope is preserved.
			List<TBMetaInfo> resultMetaInfos = new List<TBMetaInfo>();
			foreach(TBMetaInfo metaInfo in this.metaInfos)
			{
				resultMetaInfos.Add(metaInfo.Clone());
			}

			return new TBMetaData(this.metaScope, resultMetaInfos);
		}
	} // TBMetaData
}
