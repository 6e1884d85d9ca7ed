using System.Collections;
using System.Collections.Generic;

namespace RentaZo.DocConverters.INX
{
	/// <summary>
	/// A document page with its master references and the stories placed on it.
	/// </summary>
	public class DocumentPage : IPage
	{
		/// <summary>
		/// references to masterpages, in descending order. if self is empty, <see cref="MasterIDs"/> is also empty.
		/// </summary>
		private List<string> masterIDs;
		/// <summary>
		/// references to referenced stories
		/// </summary>
		private ArrayList referencedStories;
		
		/// <summary>
		/// initializes a new DocumentPage instance
		/// </summary>
		/// <param name="masterIDs">a list of self attributes of referenced masterpages</param>
		public DocumentPage(List<string> masterIDs)
		{
			this.masterIDs = masterIDs;
			this.referencedStories = new ArrayList();
		}

		/// <summary>
		/// Stories are kept once per ID; the first layerID given wins.
		/// </summary>
		public void addStoryReference(string ID, string layerID)
		{
			bool isAlreadyReferenced=false;
			for(int i=0; i<this.referencedStories.Count; i++)
			{
				if(((StoryReference)this.referencedStories[i]).SelfID==ID)
				{
					isAlreadyReferenced=true;
					break;
				}
			}
			if (!isAlreadyReferenced)
				this.referencedStories.Add(new StoryReference(ID, layerID));
		}

		public List<string> MasterIDs
		{
			get
			{
				return this.masterIDs;
			}
		}

		public ArrayList ReferencedStories
		{
			get
			{
				return this.referencedStories;
			}
		}
	}
}
