namespace RentaZo.CoreStructures
{
	/// <summary>
	/// Distance is absolute edit count; the normalized value is count divided by the longer length.
	/// </summary>
	public class EditDistance 
	{
		
		// Could be the absolute number of edit operations computed by an edit distance algorithm.
		public int AbsoluteEditDistance { get; set; }

		// This should hold a value between 0.0-1.0 that is calculated using the AbsoluteEditDistance
		public double NormalizedEditDistance { get; set; }

		public EditDistance()
		{
		}


		
	}
}
