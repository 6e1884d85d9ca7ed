using System;
using RentaZo.Addins.Common.DataStructures;

namespace RentaZo.TMInterfaces
{
	/// <summary>A translation unit a TM plug-in returns, with its optional fields (null or empty when not known).</summary>
	public class TMPluginEntry
	{
		public readonly Segment SourceSegment, TargetSegment;
		public readonly DateTime Modified;
		public readonly string Modifier, Client, Domain, Subject, Project;

		public TMPluginEntry(Segment sourceSegment, Segment targetSegment, DateTime modified, string modifier,
			string client, string domain, string subject, string project)
		{
			SourceSegment = sourceSegment;
			TargetSegment = targetSegment;
			Modified = modified;
			Modifier = modifier;
			Client = client;
			Domain = domain;
			Subject = subject;
			Project = project;
		}
	}
}
