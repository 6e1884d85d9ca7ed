/*
 * Groups a project's packages and deliveries with its name, source language, deadlines and
 * completion flag. The first constructor stores the caller's lists as given, including null. The
 * second constructor starts both lists empty so that they can be filled afterwards.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.WebTrans.PackageTasks
{
	[DataContract]
	public class ProjectPackageTask
	{
		[DataMember]
		public readonly Boolean Completed;

		/// <summary>
		/// Project guid.
		/// </summary>
		[DataMember]
		public readonly Guid ProjectId;

		[DataMember]
		public readonly String ProjectName;

		[DataMember]
		public readonly String SourceLanguage;

		[DataMember]
		public readonly DateTime FirstDeadline;

		[DataMember]
		public readonly DateTime LastDeadline;

		/// <summary>
		/// The field is readonly but the list is not, so entries can still be added after either
		/// constructor runs.
		/// </summary>
		[DataMember]
		public readonly List<PackageTask> Packages;

		[DataMember]
		public readonly List<DeliveryTask> Deliveries;

		public ProjectPackageTask(bool completed, Guid projectId, string projectName, string sourceLanguage, DateTime firstDeadLine, DateTime lastDeadLine, List<PackageTask> packages, List<DeliveryTask> deliveries)
		{
			Completed = completed;
			ProjectId = projectId;
			ProjectName = projectName;
			SourceLanguage = sourceLanguage;
			FirstDeadline = firstDeadLine;
			LastDeadline = lastDeadLine;
			Packages = packages;
			Deliveries = deliveries;
		}

		/// <summary>
		/// Takes completed last, while the other constructor takes it first, so check the argument
		/// order when switching overloads.
		/// </summary>
		public ProjectPackageTask(Guid projectId, String projectName, String srcLang, DateTime firstDeadline, DateTime lastDeadline, bool completed)
		{
			this.ProjectId = projectId;
			this.ProjectName = projectName;
			this.SourceLanguage = srcLang;
			this.FirstDeadline = firstDeadline;
			this.LastDeadline = lastDeadline;
			this.Completed = completed;
			this.Packages = new List<PackageTask>();
			this.Deliveries = new List<DeliveryTask>();
		}
	}
}
