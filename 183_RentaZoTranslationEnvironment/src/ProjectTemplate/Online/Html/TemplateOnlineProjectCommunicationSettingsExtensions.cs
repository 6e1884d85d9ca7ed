/*
 * Turns communication settings into two labelled option groups for display: one with the two
 * communication flags, and one summarising which notification types are still enabled. The
 * notification group is built from six category helpers. Each helper filters its own fixed list of
 * NotificationMessageTypes against the disabled byte codes through GetEnabledNotificationTypes. A
 * category yields one option whose value joins the localized names of its enabled types, or
 * nothing when all of its types are disabled. No state is kept between calls; every call rebuilds
 * the lists from the settings passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.Online.Html
{
	internal static class TemplateOnlineProjectCommunicationSettingsExtensions
	{
		/// <summary>
		/// Groups come back in a fixed order, communication first and notifications second; the
		/// notifications group is added even when every category drops out, in which case its
		/// option list is empty.
		/// </summary>
		public static List<TemplateOptionGroup> GetOptionsAsHtml(
			this TemplateOnlineProjectCommunicationSettings settings)
		{
			return new List<TemplateOptionGroup>(2)
			{
				new TemplateOptionGroup(
					"OnlineProjectSettings.Communication",
					settings.GetCommunicationSettings()),
				new TemplateOptionGroup(
					"OnlineProjectSettings.Notifications",
					GetEmailNotificationSettings(settings.DisabledNotifications)),
			};
		}

		/// <summary>
		/// Each option pairs a resource key with the raw flag value; how that value is rendered is
		/// left to TemplateOptionAsHtml.WithTrickyLocalization.
		/// </summary>
		private static List<TemplateOptionAsHtml> GetCommunicationSettings(
			this TemplateOnlineProjectCommunicationSettings settings)
		{
			return new List<TemplateOptionAsHtml>(2)
			{
				TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.KeepPMOnCC", settings.KeepPMsOnCC),
				TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.CommunicationAllowedForOnlineParticipants", settings.AllowCommunication),
			};
		}

		/// <summary>
		/// Concatenates the category results in the order general, document, bidding,
		/// Chaotsourcing, subvendor, automation, so the displayed rows follow that order. Each
		/// helper returns zero or one option, so the result has between zero and six entries; for
		/// example, if only the single automation type is disabled, five rows come back.
		/// </summary>
		private static List<TemplateOptionAsHtml> GetEmailNotificationSettings(
			List<byte> disabledNotifications)
		{
			var templateOptionAsHtmls = new List<TemplateOptionAsHtml>();
			templateOptionAsHtmls.AddRange(GetGeneralNotificationSettings(disabledNotifications));
			templateOptionAsHtmls.AddRange(GetDocumentNotificationSettings(disabledNotifications));
			templateOptionAsHtmls.AddRange(GetBiddingAssignmentNotificationSettings(disabledNotifications));
			templateOptionAsHtmls.AddRange(GetChaotsourcingAssignmentNotificationSettings(disabledNotifications));
			templateOptionAsHtmls.AddRange(GetSubvendorAssignmentNotificationSettings(disabledNotifications));
			templateOptionAsHtmls.AddRange(GetAutomationNotificationSettings(disabledNotifications));

			return templateOptionAsHtmls;
		}

		/// <summary>
		/// Like the other category helpers, it returns an empty array rather than a row with an
		/// empty value when no type in its list is enabled, so a fully disabled category disappears
		/// from the summary.
		/// </summary>
		private static IReadOnlyList<TemplateOptionAsHtml> GetGeneralNotificationSettings(
			IReadOnlyList<byte> disabledNotifications)
		{
			var enabledNotificationTypes = GetEnabledNotificationTypes(
				disabledNotifications,
				new[]
				{
					NotificationMessageTypes.RentazoOnlineStateChangeReminder,
					NotificationMessageTypes.GeneralError,
				}).ToList();
			if (!enabledNotificationTypes.Any())
			{
				return Array.Empty<TemplateOptionAsHtml>();
			}
			// The value is built by looking up "NotificationMessageTypes." plus each enum member's
			// name, e.g. "NotificationMessageTypes.GeneralError", and joining the localized texts
			// with " • " in the order of the array above.
			return new[]
			{
				TemplateOptionAsHtml.WithLocalization(
					"NotificationSettingGroup.General",
					string.Join(" • ", enabledNotificationTypes.Select(t => RentaZoResourceManager.Instance.GetNotificationString($"NotificationMessageTypes.{t}"))))
			};
		}

		/// <summary>
		/// Document, workflow-level and project pause/resume events share this one row; removing a
		/// type from this array removes it from the summary even when it is not disabled.
		/// </summary>
		private static IReadOnlyList<TemplateOptionAsHtml> GetDocumentNotificationSettings(
			IReadOnlyList<byte> disabledNotifications)
		{
			var enabledNotificationTypes = GetEnabledNotificationTypes(
				disabledNotifications,
				new[]
				{
					NotificationMessageTypes.DocumentReady,
					NotificationMessageTypes.DocumentIsLocal,
					NotificationMessageTypes.DocumentIsDownloaded,
					NotificationMessageTypes.DocumentRejected,
					NotificationMessageTypes.DocumentChangedToWorkflowLevel,
					NotificationMessageTypes.DocumentChangedToAssignmentLevel,
					NotificationMessageTypes.RentazoOnlineStateChange,
					NotificationMessageTypes.ProjectPaused,
					NotificationMessageTypes.ProjectResumed,
					NotificationMessageTypes.ProjectDocumentIsPackedForDelivery,
				}).ToList();
			if (!enabledNotificationTypes.Any())
			{
				return Array.Empty<TemplateOptionAsHtml>();
			}
			return new[]
			{
				TemplateOptionAsHtml.WithLocalization(
					"NotificationSettingGroup.DocumentAssignmenAndWorkflow",
					string.Join(" • ", enabledNotificationTypes.Select(t => RentaZoResourceManager.Instance.GetNotificationString($"NotificationMessageTypes.{t}"))))
			};
		}

		/// <summary>
		/// Example: if the disabled list holds the byte values of BidReceived and BidRejected, this
		/// row lists the remaining seven bidding types, starting with BidRevised.
		/// </summary>
		private static IReadOnlyList<TemplateOptionAsHtml> GetBiddingAssignmentNotificationSettings(
			IReadOnlyList<byte> disabledNotifications)
		{
			var enabledNotificationTypes = GetEnabledNotificationTypes(
				disabledNotifications,
				new[]
				{
					NotificationMessageTypes.BidReceived,
					NotificationMessageTypes.BidRejected,
					NotificationMessageTypes.BidRevised,
					NotificationMessageTypes.BidWinningChanged,
					NotificationMessageTypes.BidWithdrawn,
					NotificationMessageTypes.BidDismissed,
					NotificationMessageTypes.BidAssignedAsEditor,
					NotificationMessageTypes.BidInformationChanged,
					NotificationMessageTypes.BidAutoReject,
				}).ToList();
			if (!enabledNotificationTypes.Any())
			{
				return Array.Empty<TemplateOptionAsHtml>();
			}
			return new[]
			{
				TemplateOptionAsHtml.WithLocalization(
					"NotificationSettingGroup.BiddingAssignment",
					string.Join(" • ", enabledNotificationTypes.Select(t => RentaZoResourceManager.Instance.GetNotificationString($"NotificationMessageTypes.{t}"))))
			};
		}

		/// <summary>
		/// A type that appears in none of the category arrays, here or in the other helpers, never
		/// shows up in the summary, whatever its disabled state.
		/// </summary>
		private static IReadOnlyList<TemplateOptionAsHtml> GetChaotsourcingAssignmentNotificationSettings(
			IReadOnlyList<byte> disabledNotifications)
		{
			var enabledNotificationTypes = GetEnabledNotificationTypes(
				disabledNotifications,
				new[]
				{
					NotificationMessageTypes.PoolAssignmentAccepted,
					NotificationMessageTypes.PoolAssignmentRejected,
					NotificationMessageTypes.PoolAssignmentOngoing,
					NotificationMessageTypes.PoolAssignmentDone,
					NotificationMessageTypes.PoolAssignmentStopped,
					NotificationMessageTypes.PoolAssignmentCompleted,
					NotificationMessageTypes.PublicPoolAssignments,
				}).ToList();
			if (!enabledNotificationTypes.Any())
			{
				return Array.Empty<TemplateOptionAsHtml>();
			}
			return new[]
			{
				TemplateOptionAsHtml.WithLocalization(
					"NotificationSettingGroup.ChaotsourcingAssignment",
					string.Join(" • ", enabledNotificationTypes.Select(t => RentaZoResourceManager.Instance.GetNotificationString($"NotificationMessageTypes.{t}"))))
			};
		}

		private static IReadOnlyList<TemplateOptionAsHtml> GetSubvendorAssignmentNotificationSettings(
			IReadOnlyList<byte> disabledNotifications)
		{
			var enabledNotificationTypes = GetEnabledNotificationTypes(
				disabledNotifications,
				new[]
				{
					NotificationMessageTypes.SubVendorAcceptedNotification,
					NotificationMessageTypes.SubVendorRejectedNotification,
					NotificationMessageTypes.SubVendorStoppedNotification,
					NotificationMessageTypes.SubVendorRevokedNotification,
				}).ToList();
			if (!enabledNotificationTypes.Any())
			{
				return Array.Empty<TemplateOptionAsHtml>();
			}
			return new[]
			{
				TemplateOptionAsHtml.WithLocalization(
					"NotificationSettingGroup.SubVendorAssignment",
					string.Join(" • ", enabledNotificationTypes.Select(t => RentaZoResourceManager.Instance.GetNotificationString($"NotificationMessageTypes.{t}"))))
			};
		}

		/// <summary>
		/// With only one type listed, this row is either absent or shows exactly one localized
		/// name, with no separator.
		/// </summary>
		private static IReadOnlyList<TemplateOptionAsHtml> GetAutomationNotificationSettings(
			IReadOnlyList<byte> disabledNotifications)
		{
			var enabledNotificationTypes = GetEnabledNotificationTypes(
				disabledNotifications,
				new[]
				{
					NotificationMessageTypes.AutomationStepFailed,
				}).ToList();
			if (!enabledNotificationTypes.Any())
			{
				return Array.Empty<TemplateOptionAsHtml>();
			}
			return new[]
			{
				TemplateOptionAsHtml.WithLocalization(
					"NotificationSettingGroup.AutomationRelated",
					string.Join(" • ", enabledNotificationTypes.Select(t => RentaZoResourceManager.Instance.GetNotificationString($"NotificationMessageTypes.{t}"))))
			};
		}

		/// <summary>
		/// Keeps the input order and returns a new list; each candidate is checked with a linear
		/// Contains over the disabled codes, so disabledNotifications must not be null, and
		/// duplicate codes in it have no extra effect.
		/// </summary>
		private static List<NotificationMessageTypes> GetEnabledNotificationTypes(
			IReadOnlyList<byte> disabledNotifications,
			NotificationMessageTypes[] notificationMessageTypes)
		{
			var notificationTypes = new List<NotificationMessageTypes>();
			foreach (var notificationMessageType in notificationMessageTypes)
			{
				// Disabled notifications are stored as bytes, so each enum value is cast to byte
				// before the comparison; a match means the type is left out.
				if (!disabledNotifications.Contains((byte)notificationMessageType))
				{
					notificationTypes.Add(notificationMessageType);
				}
			}

			return notificationTypes;
		}
	}
}
