/*
 * Pairs a TransUnitId string with an integer LabelId, both fixed once the constructor sets them.
 */
namespace RentaZo.DocConverterFramework.Sdk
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
