using System;
using RentaZo.Addins.Common.DataStructures;

namespace RentaZo.TMInterfaces
{
	/// <summary>Base of a TM plug-in's session; a plug-in whose director reports no concordance support has none.</summary>
	public abstract class SessionBase : ISession
	{
		public abstract TMPluginHit[] Lookup(Segment segment, Segment precedingSegment, Segment followingSegment, int matchThreshold);

		public virtual TMPluginConcordanceResult Concordance(string[] texts, TMPluginConcordanceSettings settings)
		{
			throw new NotSupportedException();
		}

		public abstract void Dispose();
	}
}
