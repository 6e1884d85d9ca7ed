/*
 * Holds a project's name, creation time and description text as a data contract.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.General
{
	[DataContract]
	public class ProjectDescription
	{
		[DataMember]
		public string Name { get; private set; }

		/// <summary>
		/// The constructor stores the value as passed, with no change of Kind and no range check.
		/// </summary>
		[DataMember]
		public DateTime CreatedAt { get; private set; }

		[DataMember]
		public string Description { get; private set; }

		public ProjectDescription(string name, DateTime createdAt, string description)
		{
			Name = name;
			CreatedAt = createdAt;
			Description = description;
		}
	}
}
