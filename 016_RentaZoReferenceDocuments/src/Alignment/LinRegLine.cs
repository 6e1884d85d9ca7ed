namespace RentaZo.ReferenceDocuments.Alignment
{
	/// <summary>
	/// Least-squares regression line y = mx+b over anchor positions.
	/// </summary>
	public class LinRegLine
	{
		/// <summary>
		/// Intercept of the line.
		/// </summary>
		public double B;
		/// <summary>
		/// Number of points the line was fitted to.
		/// </summary>
		public double N;
		/// <summary>
		/// Slope of the line.
		/// </summary>
		public double M;
		/// <summary>
		/// Mean of the x values.
		/// </summary>
		public double X_bar;
		/// <summary>
		/// Sum of squared deviations of the x values.
		/// </summary>
		public double Sxx;

		/// <summary>
		/// Constructor of the LinRegLine class.
		/// </summary>
		public LinRegLine()
		{
		}
	}
}
