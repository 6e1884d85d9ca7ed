/*
 * Immutable source and target segment pair used when storing translations; the constructor throws
 * ArgumentNullException naming whichever argument is null, checking source first.
 */
using System;
using S = RentaZo.Addins.Common.DataStructures.Segment;

namespace RentaZo.MTInterfaces
{
	public class TranslationUnit
	{
		public readonly S Source;
		public readonly S Target;

		public TranslationUnit(S source, S target)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			if (target == null)
			{
				throw new ArgumentNullException("target");
			}

			this.Source = source;
			this.Target = target;
		}
	}
}
