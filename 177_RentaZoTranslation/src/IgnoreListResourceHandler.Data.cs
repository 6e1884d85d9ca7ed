using System;
using System.Collections.Generic;

using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Models;
using RentaZo.Security.Model.WCF;

using ProtoBuf;

using RentaZo.Translation.IgnoreLists.Converters;


namespace RentaZo.Translation
{
	/// <summary>
	/// Ignore list item, implements RentaZo.Common.ResFx.IIncrementalResourceDataItem
	/// </summary>
	[Serializable]
	public class IgnoreListDataItem: 
		RentaZo.Common.ResFx.IIncrementalResourceDataItem
	{
		#region NestedClasses
		#endregion

		#region NestedTypes
		#endregion

		#region Constructors
		public IgnoreListDataItem(System.String data)  
		{
			Data = data;
		}    
		#endregion

		#region Fields
		#endregion

		#region Properties
		private string _data;
		public string Data
		{
			get
			{
				return _data;
			}
			set
			{
				_data = value;
			}
		}

		#endregion

		#region Methods
		#endregion

		#region Event Handling
		#endregion

		#region IIncrementalResourceDataItem Members
		DateTime IIncrementalResourceDataItem.Timestamp
		{
			get;
			set;
		}

		bool IIncrementalResourceDataItem.Deleted
		{
			get;
			set;
		}       
		#endregion

		public static implicit operator string (IgnoreListDataItem i)
		{
			return i.Data;
		}  
	}
    
	/// <summary>
	/// Ignore list, implements ISupportChangeSet and IDataWithTimestamp
	/// </summary>
	[Serializable]
    public class IgnoreListData: List<IgnoreListDataItem>, ISupportChangeSet, IDataWithTimestamp
    {
		#region NestedClasses
		#endregion

		#region NestedTypes
		#endregion

		#region Constructors
		public IgnoreListData()  
		{
		}    
		#endregion

		#region Fields
		/// <summary>
		/// Used for data written to server.
		/// </summary>
		private IncrementalChangeData<IgnoreListDataItem> changeSet = new IncrementalChangeData<IgnoreListDataItem>();
		#endregion

		#region Properties
		#endregion

		#region Methods
		public void AddNewWord(string word)
		{
			IgnoreListDataItem newItem = new IgnoreListDataItem(word);
			OnNewItem(newItem);
		}

		public bool Contains(string word)
		{
			return Contains(word, false);
		}

		/// <summary>
		/// Determines whether the specified word is in the list and not marked as deleted
		/// </summary>
		public bool Contains(string word, bool checkChangeListToo)
		{
			bool containsWord = false;
			foreach (IgnoreListDataItem item in this)
			{
                if (!((IIncrementalResourceDataItem)item).Deleted)
                {
				    if (item.Data == word)
				    {
					    containsWord = true;
					    break;
				    }
                }
			}

			// If we did not found the word we give the last chance, the changeSet that contains the recently modified items
			if (checkChangeListToo && changeSet != null)
			{
				foreach (IgnoreListDataItem item in changeSet.NewList)
				{
					if (item.Data == word)
					{
						containsWord = true;
						break;
					}
				}
				foreach (IgnoreListDataItem item in changeSet.DeleteList)
				{
					if (item.Data == word)
					{
						containsWord = false;
						break;
					}
				}
			}

			return containsWord;
		}

		public void Remove(string item)
		{
			for (int i = 0; i < this.Count; ++i)
			{
				if (this[i] == item)
				{
					this.RemoveAt(i);
					break;
				}
			}
		}

		public void OnNewItem(IgnoreListDataItem item)
		{
            changeSet.AddNew(item);
		}

        public void OnItemDeleted(IgnoreListDataItem item)
        {
            ((IIncrementalResourceDataItem)item).Deleted = true;
            changeSet.RemoveItem(item);
        }

		/// <summary>
		/// Has any modified or added item
		/// </summary>
		public bool HasChanges
		{
			get
			{
				return changeSet != null && changeSet.HasChanges;
			}
		}
		#endregion

		#region Event Handling
		#endregion

		#region IResourceData Members

        public DateTime Timestamp { get; set; }
        
        public object Data 
		{
			get { return this;}
		}

		/// <summary>
		/// Used for sending the changes to the Server.
		/// </summary>
		public Object ChangeSet 
		{ 
			get 
			{
				return changeSet;
			} 
		}        

        private bool dataIsOnServerSide = false;
        /// <summary>
        /// Only possible to set to TRUE, set to TRUE if the structure of the data item supports the serverside created timestamps which is used for incremental update.
        /// Once it is set to TRUE, it is not possible to reset to FALSE.
        /// </summary>
        public bool DataIsOnServerSide 
        { 
            get { return dataIsOnServerSide; }
            set
            {
                if (!value)
                    throw new ArgumentException("This can only be set to true.");

                if (!dataIsOnServerSide)
                {
                    dataIsOnServerSide = true;

                    // Initialize timestamp: could not use minimum because then it would be "newer" then the incrementally downloaded Deleted entries having minimum timestamps
                    foreach (IgnoreListDataItem item in this)
                    {                      
                        IIncrementalResourceDataItem incrItem = (IIncrementalResourceDataItem)item;
                        if (incrItem.Timestamp == TimeStampHelper.MinTimeStamp)
                        {
                            incrItem.Timestamp = TimeStampHelper.NewTimeStamp();
                            incrItem.Deleted = false;
                        }
                    }
                }
            }
        }

		#endregion

        #region IMemoResourceDataAccess Members
        #endregion
    }
}
