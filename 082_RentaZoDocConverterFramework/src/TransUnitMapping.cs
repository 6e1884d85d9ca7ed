/*
 * Immutable pairing of a TransUnitId string with an integer LabelId, both set only by the
 * constructor.
 */
using System.Diagnostics.CodeAnalysis;

namespace RentaZo.DocConverterFramework
{
	public class TransUnitMapping
	{
        public readonly string TransUnitId;
        public readonly int LabelId = -1;

		public TransUnitMapping(string transUnitId, int labelId)
		{
			this.TransUnitId = transUnitId;
			this.LabelId = labelId;
		}
	}
}
