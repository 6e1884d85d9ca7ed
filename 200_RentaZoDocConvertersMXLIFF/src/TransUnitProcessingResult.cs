/*
 * Carries the current label number, the current part label and the translatable section produced
 * for one trans unit, each set once by the constructor.
 */
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MXLIFF
{
	public class TransUnitProcessingResult
	{
		public int CurrentLabelNumber { get; private set; }
		public int CurrentPartLabel { get; private set; }
		public TranslatableSection Section { get; private set; }

		public TransUnitProcessingResult(int currentLabelNumber, int currentPartLabel, TranslatableSection section)
		{
			CurrentLabelNumber = currentLabelNumber;
			CurrentPartLabel = currentPartLabel;
			Section = section;
		}
	}
}
