/*
 * A serializable snapshot of a forum holding its name, last post time, post count and Guid id.
 * Name and ID can be changed after construction, while time and count are read-only. ToString
 * yields the name.
 */
using System;

namespace RentaZo.Networking.Common.Forum
{
	[Serializable]
	public class ForumInfo
	{
		private string			name;
		private DateTime		lastPostTime;
		private int				postCount;
		private Guid			id;

        public override string ToString()
        {
            return Name;
        }

		public ForumInfo(string name, DateTime lastPostTime, int postCount, Guid myID)
		{
			this.name			= name;
			this.lastPostTime	= lastPostTime;
			this.postCount		= postCount;
			id			= myID;
		}


		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public DateTime LastPostTime
		{
			get
			{
				return lastPostTime;
			}
		}

		public int PostCount
		{
			get
			{
				return postCount;
			}
		}

		public Guid ID
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		/// <summary>
		/// Builds a new instance from all four fields, so a later change to the copy's Name or ID
		/// leaves the original untouched.
		/// </summary>
		public ForumInfo Clone()
		{
			return new ForumInfo(name, lastPostTime, postCount, id);
		}
	}
}
