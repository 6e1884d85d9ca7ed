using System;
using System.Text;
using System.Collections;

namespace RentaZo.DocConverters.INX
{
	class CFlo
	{
		/// <summary>
		/// reference to this cflo
		/// </summary>
		private string self;
		/// <summary>
		/// contents of this cflo
		/// </summary>
		private StringBuilder data;
		/// <summary>
		/// signs whether this cflo was parsed in the pre-parsing-step or was there because of '\n'-s trimmed away. Not a child was found, that refers to this one.
		/// </summary>
		private bool visible;
		/// <summary>
		/// signs whether this cflo has been writen to the inx or not. it should be written only once, but in the right place.
		/// </summary>
		private bool	writen;
		/// <summary>
		/// references to referenced stories
		/// </summary>
		private ArrayList referencedStories;

		public CFlo(string self)
		{
			this.self = self;
			this.data = new StringBuilder();
			this.visible = false;
			this.writen = false;
			this.referencedStories = new ArrayList();
		}

		public ArrayList ReferencedStories
		{
			get
			{
				return this.referencedStories;
			}
		}

		public string Self
		{
			get
			{
				return this.self;
			}
		}

		public StringBuilder Data
		{
			get
			{
				return this.data;
			}
		}

		/// <summary>
		/// Visibility can only go from false to true; setting it back to false throws.
		/// </summary>
		public bool Visible
		{
			set
			{
				if(this.visible && !value)
					throw new Exception("This cflo is allready said to be visible!");
				this.visible = value;
			}
			get
			{
				return this.visible;
			}
		}

		public bool Writen
		{
			set
			{
				this.writen = value;
			}
			get
			{
				return this.writen;
			}
		}

		public void appendData(string datatoapp)
		{
			this.data.Append(datatoapp);
		}

		public void fillReferencedStoriesArray()
		{
			string tempString=this.data.ToString();
			int ind = tempString.IndexOf("<txtf ");
			while(ind>=0)
			{
				int ind2 = tempString.IndexOf(">", ind);
				// The strp attribute is only searched for inside the current <txtf ...> tag.
				int ind3 = tempString.IndexOf("strp=\"", ind,(ind2-ind));
				if(ind3<0)
					throw new Exception("No storie referenced!");
				// The value starts at ind3+9, three characters past the opening quote after
				// strp=". For example, strp="ABCxyz" yields "xyz".
				string temp = tempString.Substring(ind3+9, tempString.IndexOf("\"",ind3+10)-(ind3+9));
				this.referencedStories.Add(temp);
				ind=tempString.IndexOf("<txtf ", ind2);
			}
		}
	}
}
