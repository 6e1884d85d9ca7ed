using RentaZo.CoreStructures;
using RentaZo.Common.Job;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Parameters for a tb lookup.
	/// </summary>
	public class TBLookupParams
	{
		/// <summary>
		/// source segment
		/// </summary>
		public Segment Segment;

		/// <summary>
		/// query info, every related info is here
		/// </summary>
		public TBQueryInfo QueryInfo;

		/// <summary>
		/// own lookup user name
		/// </summary>
		public string UserName;

		/// <summary>
		/// constructor
		/// </summary>
		public TBLookupParams(Segment segment, TBQueryInfo queryInfo, string username)
		{
			// References are stored as given; nothing is validated or copied.
			this.Segment = segment;
			this.QueryInfo = queryInfo;
			this.UserName = username;
		}
	}
}
