/*
 * One level of a numbering definition, identified by ids fixed at construction, with a text and a
 * used flag that can change later.
 */
namespace RentaZo.DocConverters.DOCX
{
	internal class NumberingLevel
	{
		public readonly string AbstractNumberingId;
		public readonly string NumberingId;
		public readonly string Id;
		public string Text { get; set; }
		public bool IsUsed { get; set; }

		public NumberingLevel( string abstractNumberingId, string numberingId, string id, string text)
		{
			AbstractNumberingId = abstractNumberingId;
			NumberingId = numberingId;
			Id = id;
			Text = text;
		}
	}
}
