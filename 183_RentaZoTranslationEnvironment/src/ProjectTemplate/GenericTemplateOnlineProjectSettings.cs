/*
 * Holds the online-project part of a project template as three settings groups: workflow, checkout
 * and communication. Only the communication group is defined here. Each class offers Clone, which
 * gives a separate copy, and HasChanges, which compares the object with an earlier copy. The outer
 * class forwards both calls to its three parts, so cloning and later comparing detects an edit in
 * any part. Child elements that XmlSerializer cannot map to a member are kept in
 * forwardCompatibleElements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	[Serializable]
	public class TemplateOnlineProjectCommunicationSettings
	{
		public System.Xml.XmlElement[] __forwardCompatibleElements;

		/// <summary>
		/// XmlAnyElement makes XmlSerializer gather child elements that have no matching member
		/// into this array and write them back on output. NonSerialized keeps the field out of
		/// binary serialization.
		/// </summary>
		[NonSerialized]
		[XmlAnyElement]
		public System.Xml.XmlElement[] forwardCompatibleElements;

		/// <summary>
		/// Communication is on by default for a new instance.
		/// </summary>
		private bool allowCommunication = true;

		private bool keepPMsOnCC;

		private List<byte> disabledNotifications;

		public bool AllowCommunication
		{
			get
			{
				return allowCommunication;
			}
			set
			{
				allowCommunication = value;
			}
		}

		public bool KeepPMsOnCC
		{
			get
			{
				return keepPMsOnCC;
			}
			set
			{
				keepPMsOnCC = value;
			}
		}

		public List<byte> DisabledNotifications
		{
			get
			{
				return disabledNotifications;
			}
			set
			{
				disabledNotifications = value;
			}
		}

		public TemplateOnlineProjectCommunicationSettings Clone()
		{
			TemplateOnlineProjectCommunicationSettings templateOnlineProjectCommunicationSettings = new TemplateOnlineProjectCommunicationSettings();
			templateOnlineProjectCommunicationSettings.allowCommunication = allowCommunication;
			templateOnlineProjectCommunicationSettings.keepPMsOnCC = keepPMsOnCC;
			// Copies the list so later edits to the clone's notifications do not affect this
			// instance. A null disabledNotifications stays null in the clone.
			templateOnlineProjectCommunicationSettings.disabledNotifications = disabledNotifications == null ? null : new List<byte>(disabledNotifications);
			return templateOnlineProjectCommunicationSettings;
		}

		/// <summary>
		/// Returns true when either flag differs or the two lists differ in length. With equal
		/// lengths, it checks each disabled code here against the original's list, so order is
		/// ignored: [1, 2] against [2, 1] gives false, while [1, 3] against [1, 2] gives true.
		/// </summary>
		public bool HasChanges(TemplateOnlineProjectCommunicationSettings originalData)
		{
			if (allowCommunication != originalData.allowCommunication || keepPMsOnCC != originalData.keepPMsOnCC || disabledNotifications.Count != originalData.disabledNotifications.Count)
			{
				return true;
			}

			return disabledNotifications.Any((byte n) => !originalData.disabledNotifications.Contains(n));
		}
	}

	[Serializable]
	public class TemplateOnlineProjectSettings
	{
		/// <summary>
		/// Creates all three parts so that Clone and HasChanges, which dereference them, work on a
		/// freshly built instance.
		/// </summary>
		public TemplateOnlineProjectSettings()
		{
			workflowSettings = new TemplateOnlineProjectWorkflowSettings();
			checkoutOptions = new TemplateOnlineProjectCheckoutOptions();
			communicationSettings = new TemplateOnlineProjectCommunicationSettings();
		}

		public System.Xml.XmlElement[] __forwardCompatibleElements;

		[NonSerialized]
		[XmlAnyElement]
		public System.Xml.XmlElement[] forwardCompatibleElements;

		private TemplateOnlineProjectWorkflowSettings workflowSettings;

		private TemplateOnlineProjectCheckoutOptions checkoutOptions;

		private TemplateOnlineProjectCommunicationSettings communicationSettings;

		public TemplateOnlineProjectWorkflowSettings WorkflowSettings
		{
			get
			{
				return workflowSettings;
			}
			set
			{
				workflowSettings = value;
			}
		}

		public TemplateOnlineProjectCheckoutOptions CheckoutOptions
		{
			get
			{
				return checkoutOptions;
			}
			set
			{
				checkoutOptions = value;
			}
		}

		public TemplateOnlineProjectCommunicationSettings CommunicationSettings
		{
			get
			{
				return communicationSettings;
			}
			set
			{
				communicationSettings = value;
			}
		}

		/// <summary>
		/// Each part is set to the result of its own Clone instead of sharing this instance's
		/// reference.
		/// </summary>
		public TemplateOnlineProjectSettings Clone()
		{
			TemplateOnlineProjectSettings templateOnlineProjectSettings = new TemplateOnlineProjectSettings();
			templateOnlineProjectSettings.workflowSettings = workflowSettings.Clone();
			templateOnlineProjectSettings.checkoutOptions = checkoutOptions.Clone();
			templateOnlineProjectSettings.communicationSettings = communicationSettings.Clone();
			return templateOnlineProjectSettings;
		}

		/// <summary>
		/// Short-circuits: checking stops at the first part that reports a change, in the order
		/// workflow, checkout, communication.
		/// </summary>
		public bool HasChanges(TemplateOnlineProjectSettings originalData)
		{
			return workflowSettings.HasChanges(originalData.workflowSettings) || checkoutOptions.HasChanges(originalData.checkoutOptions) || communicationSettings.HasChanges(originalData.communicationSettings);
		}
	}
}
