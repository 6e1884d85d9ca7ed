namespace RentaZo.DocConverters.INX
{
	/// <summary>
	/// A layer in the document; LayerID is its Self reference.
	/// </summary>
	public class Layer
	{
		/// <summary>
		/// name
		/// </summary>
		private string name;
		/// <summary>
		/// visibility
		/// </summary>
		private bool visible;
		/// <summary>
		/// reference to the layer for pageitems
		/// </summary>
		private string self;

		public Layer(string name, bool visible, string self)
		{
			this.name = name;
			this.visible = visible;
			this.self = self;
		}

		public string LayerID
		{
			get
			{
				return this.self;
			}
		}

		public bool Visible
		{
			set
			{
				this.visible = value;
			}
			get
			{
				return this.visible;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
		}
	}
}
