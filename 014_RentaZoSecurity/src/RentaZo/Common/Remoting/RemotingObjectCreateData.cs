/*
 * Serializable carrier of the GUI behavior for a remoting object, which defaults to Normal when no
 * behavior is given.
 */
using System;

namespace RentaZo.Common.Remoting
{
	[Serializable]
	public class RemotingObjectCreateData
	{
		public RemotingGuiBehavior GuiBehavior;
		public RemotingObjectCreateData()
		{
			GuiBehavior = RemotingGuiBehavior.Normal;
		}
		public RemotingObjectCreateData(RemotingGuiBehavior guiBehavior)
		{
			GuiBehavior = guiBehavior;
		}
	}
}
