/*
 * Pairs a piece of index-entry part text with the object-list index of the instrText run it was
 * read from.
 */
namespace RentaZo.DocConverters.DOCX
{
	internal class InstrTextIdxAndTextForPart
	{
		public int SourceInstrTextIndex = -1;
		public string InstrTextContent = string.Empty;

		public InstrTextIdxAndTextForPart(int sourceInstrTextIndex, string instrTextContent)
		{
			SourceInstrTextIndex = sourceInstrTextIndex;
			InstrTextContent = instrTextContent;
		}
	}
}
