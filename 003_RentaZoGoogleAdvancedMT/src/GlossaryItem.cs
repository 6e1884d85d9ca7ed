/*
 * Glossary ID and language, both read-only after construction; ToString returns only the ID.
 */
namespace RentaZo.GoogleAdvancedMT
{
	public class GlossaryItem
	{
		public string Id { get; }
		public string Language { get; }
		public GlossaryItem(string Id, string Language)
		{
			this.Id = Id;
			this.Language = Language;
		}
		public override string ToString()
		{
			return Id;
		}

	}
}
