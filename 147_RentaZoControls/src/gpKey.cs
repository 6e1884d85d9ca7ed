namespace RentaZo.Controls
{
	// graphics instances needed by the grid are provided from a single lookup point 
	struct gpKey
	{
		/// <summary>
		/// Lookup key: a struct gets field-wise equality by default, so equal face, size and target
		/// find the same entry.
		/// </summary>
		string nonAsianFace;
		string asianFace;
		float size;
		TheGridGraphicsProvider.Targets target;

		public gpKey( string nonAsianFace, string asianFace, float size, TheGridGraphicsProvider.Targets target )
		{
			this.nonAsianFace = nonAsianFace;
			this.asianFace = asianFace;
			this.size = size;
			this.target = target;
		}
	}
}
