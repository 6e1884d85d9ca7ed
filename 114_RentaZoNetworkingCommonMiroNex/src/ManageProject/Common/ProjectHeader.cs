/*
 * Summarises a project: identity, descriptive strings, source and target languages, a bit-flag
 * attribute set and portal data. Each extra boolean property is computed on every read, either
 * from ClosedTime or by testing one flag in Attributes. Because of this they always agree with
 * those stored values and need no separate update.
 */
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Common {
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using System.Runtime.Serialization;
	using RentaZo.Networking.Common.MiroNex.Common.Enums;

	[DataContract]
	public class ProjectHeader {
		[DataMember]
		public Guid Id { get; private set; }
		[DataMember]
		public String Name { get; private set; }
		[DataMember]
		public String Client { get; private set; }
		[DataMember]
		public String Domain { get; private set; }
		[DataMember]
		public String Project { get; private set; }
		[DataMember]
		public String Subject { get; private set; }
		[DataMember]
		public DateTime? ClosedTime { get; private set; }
		[DataMember]
		public String SourceLanguage { get; private set; }
		[DataMember]
		public String[] TargetLanguages { get; private set; }
		[DataMember]
		public ProjectAttributes Attributes { get; private set; }
		[DataMember]
		public Int32? CustomerPortalQuoteID { get; private set; }
		[DataMember]
		public bool IsCommunicationAllowed { get; private set; }

		/// <summary>
		/// Recycled depends only on ClosedTime: any non-null value, past or future, makes it true.
		/// </summary>
		public Boolean IsRecycled {
			get { return ClosedTime != null; }
		}

		/// <summary>
		/// HasFlag returns true only when every bit of the tested value is set in Attributes. If a
		/// flag value combined several bits, a partial match would read as false.
		/// </summary>
		public Boolean IsAutopilotOn {
			get { return Attributes.HasFlag(ProjectAttributes.Autopilot); }
		}

		public bool IsTemplateBased {
			get { return Attributes.HasFlag(ProjectAttributes.TemplateBased); }
		}

		public bool IsWrappedUp {
			get { return Attributes.HasFlag(ProjectAttributes.WrappedUp); }
		}

		public bool IsLaunched {
			get { return Attributes.HasFlag(ProjectAttributes.Launched); }
		}

		public bool IsContentConnected {
			get { return Attributes.HasFlag(ProjectAttributes.ContentConnected); }
		}

		public bool IsPackageCreationAllowed {
			get { return Attributes.HasFlag(ProjectAttributes.PackageCreationAllowed); }
		}

		public bool IsPackageBased {
			get { return Attributes.HasFlag(ProjectAttributes.PackageBased); }
		}

		public bool AutomationTurnedOn {
			get { return Attributes.HasFlag(ProjectAttributes.AutomationTurnedOn); }
		}

		public bool IsAnyAutomatedAction {
			get { return Attributes.HasFlag(ProjectAttributes.AnyAutomatedAction); }
		}

		public bool LTConnected {
			get { return Attributes.HasFlag(ProjectAttributes.LTConnected); }
		}



		/// <summary>
		/// Attributes is taken whole; the flag properties read from it rather than from separate
		/// arguments.
		/// </summary>
		public ProjectHeader(Guid id, String name, String client, String domain, String project, String subject, DateTime? closedTime, String sourceLanguage, IEnumerable<String> targetLanguages, ProjectAttributes attributes, Int32? customerPortalQuoteID, bool isCommunicationAllowed) {
			Id = id;
			Name = name;
			Client = client;
			Domain = domain;
			Project = project;
			Subject = subject;
			ClosedTime = closedTime;
			SourceLanguage = sourceLanguage;
			// ToArray takes a snapshot, so later changes to the source sequence do not reach
			// TargetLanguages; a null sequence throws here.
			TargetLanguages = targetLanguages.ToArray();
			Attributes = attributes;
			CustomerPortalQuoteID = customerPortalQuoteID;
			IsCommunicationAllowed = isCommunicationAllowed;
		}
	}
}
