/*
 * Declares the abstract base for filter criteria in an entry, language or term context. Its only
 * member is PostDeserialize, which subclasses implement to reconnect to meta definitions after
 * loading. XmlInclude names each closed criterion type for all three contexts, plus the selector
 * and moderation types, so XmlSerializer can handle them through the base.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// The base of a hierarchy of "criteria", which are nothing but compile- and run-time metadata about
	/// filtering that's used elsewhere.
	/// </summary>
	[Serializable]
	[XmlInclude(typeof(TBFilterAtomicCriterion<TBFilterContext.Entry>))]
	[XmlInclude(typeof(TBFilterAtomicCriterion<TBFilterContext.Language>))]
	[XmlInclude(typeof(TBFilterAtomicCriterion<TBFilterContext.Term>))]
	[XmlInclude(typeof(TBFilterCompoundCriterion<TBFilterContext.Entry>))]
	[XmlInclude(typeof(TBFilterCompoundCriterion<TBFilterContext.Language>))]
	[XmlInclude(typeof(TBFilterCompoundCriterion<TBFilterContext.Term>))]
	[XmlInclude(typeof(TBFilterLanguageSelector))]
	[XmlInclude(typeof(TBFilterTermSelector))]
	[XmlInclude(typeof(TBFilterModeration))]
	[SuppressMessage("Microsoft.Usage", "CA2240:ImplementISerializableCorrectly")]
	[KnownType("GetKnownType")]
	public abstract class TBFilterCriterion<Context> : ITBFilterCriterion where Context: TBFilterContext, new()
	{
		/// <summary>
		/// Called by name through the KnownType attribute. For each closed Context it returns the
		/// criterion and subject types closed over that same Context. It also returns the
		/// non-generic selector, moderation, quantifier and assigner types.
		/// </summary>
		private static Type[] GetKnownType()
		{
			Type[] types = new Type[] { 
				typeof(TBFilterAtomicCriterion<Context>),
				typeof(TBFilterCompoundCriterion<Context>),
				typeof(TBFilterSubject<Context>),
				typeof(TBFilterMetaSubject<Context>),
				typeof(TBFilterLanguageSelector),
				typeof(TBFilterTermSelector),
				typeof(TBFilterModeration),
				typeof(TBFilterTermQuantifier),
				typeof(TBFilterTermAssigner), 
			};
			return types;
		}

		#region ITBFilterCriterion Members

		public abstract void PostDeserialize(TBMetaDefinitionData metaDefinitions);

		#endregion
	}
}
