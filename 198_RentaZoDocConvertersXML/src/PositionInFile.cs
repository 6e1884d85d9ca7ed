namespace RentaZo.DocConverters.XML
{
	/// <summary>
	/// This struct represents a position in the input file.
	/// </summary>
	public struct PositionInFile
	{
		/// <summary>
		/// The line as it appears in the input file.
		/// </summary>
		public readonly int Line;
		/// <summary>
		/// The column as it appears in the input file.
		/// </summary>
		public readonly int Column;
		/// <summary>
		/// Initializes a new instance of the <see cref="PositionInFile"/> struct
		/// </summary>
		/// <param name="line">The line as it appears in the input file.</param>
		/// <param name="column">The column as it appears in the input file.</param>
		public PositionInFile( int line, int column )
		{
			// Values are stored exactly as given, and the fields are readonly, so a position
			// cannot change after it is created.
			this.Line = line;
			this.Column = column;
		}
	}
}
