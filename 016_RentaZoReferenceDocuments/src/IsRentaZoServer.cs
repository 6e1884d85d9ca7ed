namespace RentaZo.ReferenceDocuments
{
	/// <summary>
	/// In no part; written from ClientCorpusManager's constructor, which refuses to run
	/// in the server process ("ClientCorpusManager must not be used in the server"). The server host (not in the
	/// first commit) would set it at its start; in the desktop program it stays false.
	/// </summary>
	public static class IsRentaZoServer
	{
		public static bool IsServer { get; set; }
	}
}
