namespace RentaZo.CoreStructures {

	// ===============
	// PREVIEW HELPERS

	/// <summary>
	/// Name property pairs used in web preview.
	/// </summary>
	public class PreviewProperty {

		/// <summary>
		/// Property name. Serve as HTML attribute name.
		/// </summary>
		public readonly string Name;

		/// <summary>
		/// Property value to be generated as HTML attribute value. Its ToString() should give the value.
		/// </summary>
		public readonly object Value;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="name">Property name.</param>
		/// <param name="value">Property value.</param>
		public PreviewProperty( string name, object value ) {
			// Value is stored as given; its ToString() is used as the attribute value.
			this.Name = name;
			this.Value = value;
		}

	}
}
