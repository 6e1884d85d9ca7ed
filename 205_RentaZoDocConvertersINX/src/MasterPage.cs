/*
 * Represents a master page by its name and Self reference, collecting the stories placed on it and
 * a visibility flag that starts false. DetermineVisibility marks a master page visible when any
 * document page lists its Self among its MasterIDs. It only ever sets the flag to true, so pages
 * already marked stay marked, and the scan of document pages stops at the first match.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace RentaZo.DocConverters.INX
{
	public class MasterPage : IPage
	{
		/// <summary>
		/// name
		/// </summary>
		private string name;
		/// <summary>
		/// reference to this masterpage
		/// </summary>
		private string self;
		/// <summary>
		/// references to referenced stories
		/// </summary>
		private ArrayList referencedStories;
		/// <summary>
		/// visibility
		/// </summary>
		private bool visible;

		public MasterPage(string name, string self)
		{
			this.name = name;
			this.self = self;
			this.referencedStories = new ArrayList();
			this.visible = false;
		}

		public string Name
		{
			get
			{
				return this.name;
			}
		}

		public string Self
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

		public ArrayList ReferencedStories
		{
			get
			{
				return this.referencedStories;
			}
		}

		/// <summary>
		/// Adds a story only once per ID; for a repeated ID the first layer ID is kept and the new
		/// one is ignored.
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

		public static void DetermineVisibility (List<MasterPage> masterpages, List<DocumentPage> documentpages)
		{
			for (int i=0; i<masterpages.Count; i++)
				for (int ii=0; ii<documentpages.Count; ii++)
					if (documentpages[ii].MasterIDs.Contains(masterpages[i].Self))
					{
						masterpages[i].Visible=true;
						break;
					}
		}

		public override string ToString()
		{
			return this.name;
		}
	}
}
