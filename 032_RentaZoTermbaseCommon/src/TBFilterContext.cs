using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// This group compile-time constants serve as the context types that are
	/// used as type parameters for criteria and selectors.
	/// </summary>
	public abstract class TBFilterContext
	{
		/// <summary>
		/// The context classes are used only as type parameters; AsMetaScope creates one to read
		/// its scope.
		/// </summary>
		protected TBFilterContext() { }

		/// <summary>
		/// Maps a context type to its meta scope.
		/// </summary>
		public static TBMetaScope AsMetaScope<Context>() where Context: TBFilterContext, new()
		{
            // The new() constraint allows an instance to be created so its abstract property can
            // be read, e.g. AsMetaScope<Term>() gives TBMetaScope.Term.
            return new Context().getMetaScope;
		}

		protected abstract TBMetaScope getMetaScope { get; }

		[Serializable]
        public class Entry : TBFilterContext
        {
			protected override TBMetaScope getMetaScope { get { return TBMetaScope.Entry; } }
        }

        [Serializable]
        public class Language : TBFilterContext
        {
			protected override TBMetaScope getMetaScope { get { return TBMetaScope.Language; } }
        }

        [Serializable]
		public class Term : TBFilterContext
        {
			protected override TBMetaScope getMetaScope { get { return TBMetaScope.Term; } }
        }
    }
}
