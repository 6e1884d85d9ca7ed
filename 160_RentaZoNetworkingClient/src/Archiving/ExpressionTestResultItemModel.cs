/*
 * Holds one matched file: its base-relative name, size in bytes and the matching expression.
 */
namespace RentaZo.Networking.Client.Archiving
{
	public class ExpressionTestResultItemModel
	{
		public readonly string FileName;
		public readonly long Size;

		/// <summary>
		/// Left mutable; assigned after construction once a match is found.
		/// </summary>
		public string MatchingSearchExpression;

		public ExpressionTestResultItemModel(string fileName, long size)
		{
			this.FileName = fileName;
			this.Size = size;
		}
	}
}
