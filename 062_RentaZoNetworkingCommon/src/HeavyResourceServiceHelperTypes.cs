using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using RentaZo.Common;
using RentaZo.Common.Model;


namespace RentaZo.Networking.Common
{
	#region HeavyResources
	[Serializable]
	public class HeavyResourceInfo
	{
		private Guid guid;
		private bool isPrimary;
		private bool handledLocally;

		/// <summary>
		/// OptionalField lets data serialized without these fields still deserialize; they are left
		/// at their default values, so rank 0, empty filter guid and null strings.
		/// </summary>
		[OptionalField]
		private String languageCode;

		[OptionalField]
		private Guid filterGuid; // can be empty
		
		[OptionalField]
		private int rank;

		[OptionalField]
		private bool isMaster=false;

		[OptionalField]
		private bool excludeFromQA = false;

		[OptionalField]
		private String filterName;
		
		public HeavyResourceInfo() { }
		
		public HeavyResourceInfo(Guid guid)
		{
			this.guid = guid;
		}

		/// <summary>
		/// Leaves rank at 0, filterGuid empty, excludeFromQA false and filterName null.
		/// </summary>
		public HeavyResourceInfo(Guid guid, bool isPrimary, bool isMaster, String languageCode, bool handledLocally = false)
		{
			this.guid = guid;
			this.isPrimary = isPrimary;
			this.isMaster = isMaster;
			this.languageCode = languageCode;
			this.handledLocally = handledLocally;
		}

        public HeavyResourceInfo(Guid guid, bool isPrimary, int myRank, String languageCode, Guid filterGuid, bool handledLocally = false, bool isMaster = false, bool excludeFromQA = false, String filterName = null)
		{
			this.guid = guid;
			this.isPrimary = isPrimary;
			this.rank = myRank;
			this.isMaster = isMaster;
			this.languageCode = languageCode;
			this.filterGuid = filterGuid;
			this.handledLocally = handledLocally;
			this.excludeFromQA = excludeFromQA;
			this.filterName = filterName;
		}

		/// <summary>
		/// Goes through the full constructor so every field is carried over. A field added later
		/// must be passed here too, or clones lose it.
		/// </summary>
		public HeavyResourceInfo Clone()
		{
            return new HeavyResourceInfo(guid, isPrimary, rank, languageCode, filterGuid, handledLocally, isMaster, excludeFromQA, filterName);
		}

		public Guid Guid
		{
			get
			{
				return guid;
			}
			set
			{
				guid = value;
			}
		}

		public bool IsPrimary
		{
			get
			{
				return isPrimary;
			}
			set
			{
				isPrimary = value;
			}
		}

		public bool IsMaster
		{
			get
			{
				return isMaster;
			}
			set
			{
				isMaster = value;
			}
		}


		public int Rank
		{
			get
			{
				return rank;
			}
			set
			{
				rank = value;
			}
		}

		public String LanguageCode
		{
			get
			{
				return languageCode;
			}
			set
			{
				languageCode = value;
			}
		}

		public Guid FilterGuid
		{
			get
			{
				return filterGuid;
			}
			set
			{
				filterGuid = value;
			}
		}

		public bool ExcludeFromQA
		{
			get
			{
				return excludeFromQA;
			}
			set
			{
				excludeFromQA = value;
			}
		}

		public String FilterName
		{
			get
			{
				return filterName;
			}
			set
			{
				filterName = value;
			}
		}


		/// <summary>
		/// Not written by XmlSerializer, so an XML round trip always returns false here. Binary
		/// serialization still carries the private field.
		/// </summary>
		[XmlIgnore]
		public bool HandledLocally
		{
			get
			{
				return handledLocally;
			}
			set
			{
				handledLocally = value;
			}
		}
	}
	#endregion

	#region InfoBase
	/// <summary>
	/// This is a base class for the info classes that we pass between client and server processes (projects, etc.), 
	/// contains info about the item being new, being updated, or being unchanged.
	/// </summary>
	[Serializable]
	public abstract class InfoBase
	{
		/// <summary>
		/// A freshly built item counts as New until ResetChanged marks it Unchanged.
		/// </summary>
		private InfoState infoState = InfoState.New;

		protected InfoBase() { }

		/// <summary>
		/// Checks whether two objects that might be an InfoBase contain the same data.
		/// This is not like a semantic Equals in general -- it only checks what's visible to other modules.
		/// </summary>
		protected internal abstract bool keyEquals(InfoBase rhs);

		/// <summary>
		/// New stays New and Updated stays Updated; only an Unchanged item moves to Updated. The
		/// argument is not used.
		/// </summary>
		protected void setPropertyChanged(string info)
		{
			// notify of changes; don't change from New to Updated
			if (InfoState == InfoState.Unchanged)
			{
				infoState = InfoState.Updated;
			}
		}

		public void SetUpdated()
		{
			infoState = InfoState.Updated;
		}

		public void SetNew()
		{
			infoState = InfoState.New;
		}

		/// <summary>
		/// The state is reset before the hook runs, so an override sees Unchanged.
		/// </summary>
		public void ResetChanged()
		{
			infoState = InfoState.Unchanged;
			onResetChanged();
		}

		public InfoState InfoState
		{
			get { return infoState; }
		}

		protected virtual void onResetChanged()
		{ }
	}
	#endregion


}
