namespace RentaZo.DocConverters.MSWord
{
	/// <summary>
	/// Written from its callers (MSWordConverter.cs: the \colortbl reader and colorsAreCompatible): one colour of
	/// the RTF colour table, its \red \green \blue values. Default stands for an index the table does not list,
	/// as index 0, the auto colour (black).
	/// </summary>
	public struct ColorTableEntry
	{
		public static readonly ColorTableEntry Default = new ColorTableEntry(0, 0, 0);

		public readonly byte R;
		public readonly byte G;
		public readonly byte B;

		public ColorTableEntry(byte r, byte g, byte b)
		{
			R = r;
			G = g;
			B = b;
		}
	}
}
