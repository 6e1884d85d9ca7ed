using RentaZo.Addins.Common.DataStructures;

namespace RentaZo.TBInterfaces
{
	/// <summary>
	/// Base of a plug-in's lookup session; a session holding nothing to release keeps the empty Dispose.
	/// </summary>
	public abstract class SessionBase : ISession
	{
		public abstract TerminologyResult[] Lookup(Segment segment);
		public virtual void Dispose()
		{
		}
	}
}
