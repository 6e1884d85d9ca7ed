/*
 * Holds an abstract numbering definition: an id, numbering levels and two style strings.
 */
namespace RentaZo.DocConverters.DOCX
{
	internal class AbstractNumbering : NumberingBase
	{
		public string AbstractNumberingStyle { get; set; }
		public string AbstractNumberingStyleReferenced { get; set; }
		
		public AbstractNumbering(string id) : base(id)
		{
		}
	}
}
