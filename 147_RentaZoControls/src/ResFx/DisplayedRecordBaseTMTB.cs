using RentaZo.Common.ResFx;

namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// A row of the TM, TB and Muse lists (held by no part; written from its callers, 147's HeavyResourceControl
	/// and the rows of 209, 134 and 136): the resource's global info, its rank in the project and the list's
	/// display mode.
	/// </summary>
	public abstract class DisplayedRecordBaseTMTB : DisplayedRecordBase
	{
		protected GlobalInfo info;
		protected HeavyResourceControl.DisplayModes displayMode;
		private int rank;
		private bool reverseItem;

		public override string Name => info.Name;

		/// <summary>The resource's folder when it is on this computer, its server URL otherwise.</summary>
		public override string PathURL => info.IsLocal() ? info.Directory : info.Url;

		/// <summary>A TM listed for the reverse language pair (136 marks it).</summary>
		[System.ComponentModel.Browsable(false)]
		public bool ReverseItem { get => reverseItem; set => reverseItem = value; }

		[System.ComponentModel.Browsable(false)]
		public virtual bool IsMaster => false;

		[System.ComponentModel.Browsable(false)]
		public virtual bool CanUnregisterLocal => true;

		public GlobalInfo GetInfo()
		{
			return info;
		}

		public void SetInfo(GlobalInfo value)
		{
			info = value;
		}

		public virtual int GetRank()
		{
			return rank;
		}

		public virtual void SetRank(int r)
		{
			rank = r;
		}
	}
}
