using System;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// The changed info of an existing termbase; TBGlobalInfo.CreateWithUpdateInfo applies it.
	/// </summary>
	[Serializable]
	public class TBUpdateInfo : TBInfo
	{
		public TBUpdateInfo(TBGlobalInfo info) : base(info)
		{
		}
	}
}
