using System;
using RentaZo.Addins.Common.DataStructures;

namespace RentaZo.TMInterfaces
{
	/// <summary>A TM plug-in's lookup session.</summary>
	public interface ISession : IDisposable
	{
		/// <summary>Hits for the segment scoring at least matchThreshold; the neighbouring segments give context.</summary>
		TMPluginHit[] Lookup(Segment segment, Segment precedingSegment, Segment followingSegment, int matchThreshold);

		TMPluginConcordanceResult Concordance(string[] texts, TMPluginConcordanceSettings settings);
	}
}
