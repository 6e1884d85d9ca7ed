/*
 * Pairs a story's ID with the ID of the layer it was placed on, as recorded by the pages'
 * addStoryReference.
 */
namespace RentaZo.DocConverters.INX
{
	class StoryReference
	{
		private	string selfID;
		private string layerID;
		public StoryReference(string selfID, string layerID)
		{
			this.selfID = selfID;
			this.layerID = layerID;
		}

		public string SelfID
		{
			get
			{
				return this.selfID;
			}
		}

		public string LayerID
		{
			get
			{
				return this.layerID;
			}
		}
	}
}
