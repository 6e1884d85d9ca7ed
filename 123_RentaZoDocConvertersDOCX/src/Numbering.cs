/*
 * Numbering entry that refers to an abstract numbering by its id string.
 */
namespace RentaZo.DocConverters.DOCX
{
	internal class Numbering : NumberingBase
	{
		public string AbstractNumberingId { get; set; }

		public Numbering(string id)
			: base(id)
		{
		}
	}
}
