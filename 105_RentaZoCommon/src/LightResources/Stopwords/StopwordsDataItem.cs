/*
 * Represents one stopword with three blocking flags, all true by default, plus the timestamp and
 * deleted state used for incremental change tracking. SerializedValue packs the flags into the
 * text column used when saving and loading.
 */
using System;

namespace RentaZo.Common.LightResources.Stopwords
{
	[Serializable]
	public class StopwordsDataItem : RentaZo.Common.ResFx.IIncrementalResourceDataItem
	{
		#region IIncrementalResourceDataItem Members

		/// <summary>
		/// These are implemented explicitly, so callers can reach them only through an
		/// IIncrementalResourceDataItem cast.
		/// </summary>
		DateTime RentaZo.Common.ResFx.IIncrementalResourceDataItem.Timestamp { get; set; }
		bool RentaZo.Common.ResFx.IIncrementalResourceDataItem.Deleted { get; set; }

		#endregion

		string word;
		public string Word { get { return word; } }

		public StopwordsDataItem(string word)
		{
			this.word = word;
		}

		public StopwordsDataItem Clone()
		{
			return (StopwordsDataItem)this.MemberwiseClone();
		}

		private bool blocksInside = true;
		private bool blocksAsFirst = true;
		private bool blocksAsLast = true;

		public bool BlocksInside
		{
			get { return blocksInside; }
			set { blocksInside = value; }
		}

		public bool BlocksAsFirst
		{
			get { return blocksAsFirst; }
			set { blocksAsFirst = value; }
		}

		public bool BlocksAsLast
		{
			get { return blocksAsLast; }
			set { blocksAsLast = value; }
		}

		/// <summary>
		/// The flag order is first, inside, last, so "101" blocks as first and as last but not
		/// inside. Missing characters and an empty value read as false.
		/// </summary>
		internal string SerializedValue
		{
			get
			{
				string ret = "";
				ret += (blocksAsFirst ? '1' : '0').ToString();
				ret += (blocksInside ? '1' : '0').ToString();
				ret += (blocksAsLast ? '1' : '0').ToString();
				return ret;
			}
			set
			{
				blocksAsFirst = blocksInside = blocksAsLast = false;
				if (string.IsNullOrEmpty(value))
					return;
				blocksAsFirst = (value.Length >= 1 && value[0] == '1');
				blocksInside = (value.Length >= 2 && value[1] == '1');
				blocksAsLast = (value.Length >= 3 && value[2] == '1');
			}
		}
	}
}
