using System;
using RentaZo.Common;
using Bridarix.Utils;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.EMailNotification
{
  using RentaZo.Common; // first-commit SerializableDictionary, ahead of Bridarix.Utils' copy
  /// <summary>
  /// Per-message-type on/off switches plus global notification options.
  /// </summary>
  [Serializable]
  public class NotificationSettings
  {
    public SerializableDictionary<NotificationMessageTypes, bool> MessageSettings;
    public bool AttachDistributionFile;

    /// <summary>
    /// Flag to remember the state of the check-box "Disable e-mail notifications ..." (MQ-6350)
    /// </summary>
    [OptionalField]
    public bool EmailNotificationsDisabled;

    /// <summary>
    /// Whether CC recipients should be kept as PM, when the configured PM is not a valid recipient (eg. disabled or deleted).
    /// MQ-7638
    /// </summary>
    public bool KeepPMOnCC;

    /// <summary>
    /// Whether the previous participant is told when a later one returns the work (237's WorkReturn).
    /// </summary>
    [OptionalField]
    public bool NotifyNextParticipantWhenDelivered;

    /// <summary>
    /// Whether the translator is told when the first reviewer delivers (237's ReviewerFeedback).
    /// </summary>
    [OptionalField]
    public bool NotifyTranslatorWhenR1Delivers;

    /// <summary>
    /// Whether the participants are told when they are assigned to or taken from a document (237's AssignmentChange).
    /// </summary>
    [OptionalField]
    public bool NotifyParticipantsWhenAssign;

    /// <summary>
    /// The global disable switch overrides every per-type setting.
    /// </summary>
    public bool MessageIsEnabled(NotificationMessageTypes messageType)
    {
      // If this check-box has been ticked, then do not send out any message.
      if (EmailNotificationsDisabled)
        return false;

      return GetMessageEnabledState(messageType);
    }

    /// <summary>
    /// The lookup order is an explicit entry in MessageSettings, then the built-in default, then
    /// false. A type missing from both is therefore disabled.
    /// </summary>
    public bool GetMessageEnabledState(NotificationMessageTypes messageType)
    {
      if (MessageSettings.ContainsKey(messageType))
        return MessageSettings[messageType];

      bool isEnabled;
      if (defaultSettings.TryGetValue(messageType, out isEnabled))
        return isEnabled;

      return false;
    }

    /// <summary>
    /// Adds or overwrites the explicit entry. The built-in defaults are never changed by this call.
    /// </summary>
    public void SetMessageEnabledState(NotificationMessageTypes messageType, bool enabled)
    {
      MessageSettings[messageType] = enabled;
    }

    /// <summary>
    /// Shared built-in defaults, filled once by the static constructor and never handed out
    /// directly.
    /// </summary>
    private static SerializableDictionary<NotificationMessageTypes, bool> defaultSettings;

    /// <summary>
    /// Listing a type twice here would make Add throw and break type initialization.
    /// </summary>
    static NotificationSettings()
    {
      var settings = new SerializableDictionary<NotificationMessageTypes, bool>();

      settings.Add(NotificationMessageTypes.ProgressBarProject, true);
      settings.Add(NotificationMessageTypes.ProgressBarRow, true);
      settings.Add(NotificationMessageTypes.WorkflowManagement, true);
      settings.Add(NotificationMessageTypes.CommentMessages, true);
      settings.Add(NotificationMessageTypes.SegmentReplaces, false);
      settings.Add(NotificationMessageTypes.TranslationBatchFinished_Old, false);
      settings.Add(NotificationMessageTypes.DueDateChange, true);
      settings.Add(NotificationMessageTypes.IterationLimited, true);
      settings.Add(NotificationMessageTypes.LockWarning, true);
      settings.Add(NotificationMessageTypes.FileNotFound, true);
      settings.Add(NotificationMessageTypes.ExternalResource, true);
      settings.Add(NotificationMessageTypes.UpdateCheck, true);
      settings.Add(NotificationMessageTypes.FilesAdded, true);
      settings.Add(NotificationMessageTypes.BadSegmentWarning, true);
      settings.Add(NotificationMessageTypes.TaskList, true);
      settings.Add(NotificationMessageTypes.TMExpansion, true);
      settings.Add(NotificationMessageTypes.TBExpansion, true);
      settings.Add(NotificationMessageTypes.TMTransfer, true);
      settings.Add(NotificationMessageTypes.TMMergeRename, true);
      settings.Add(NotificationMessageTypes.TMTransferAccepted, true);
      settings.Add(NotificationMessageTypes.TMExpansionStarted, true);
      settings.Add(NotificationMessageTypes.TMExpansionFinished, true);
      settings.Add(NotificationMessageTypes.TMTransferAllAccepted, true);
      settings.Add(NotificationMessageTypes.TMTransferRejected, true);
      settings.Add(NotificationMessageTypes.TMWasTransferredFinished, true);
      settings.Add(NotificationMessageTypes.TMCannotExpandDueToInsufficientLicense, true);
      settings.Add(NotificationMessageTypes.TMDocumentStateChanged, true);
      settings.Add(NotificationMessageTypes.TBTransferAll, true);
      settings.Add(NotificationMessageTypes.TBTransferOne, true);
      settings.Add(NotificationMessageTypes.TBTransferFinished, true);
      settings.Add(NotificationMessageTypes.AlignTMStarted, true);
      settings.Add(NotificationMessageTypes.AlignTMFinished, true);
      settings.Add(NotificationMessageTypes.TBTransferAccepted, true);
      settings.Add(NotificationMessageTypes.TBTransferAllAccepted, true);
      settings.Add(NotificationMessageTypes.TBTransferRejected, true);
      settings.Add(NotificationMessageTypes.TBTransferError, true);
      settings.Add(NotificationMessageTypes.TMTransferError, true);
      settings.Add(NotificationMessageTypes.TBImportFinished, true);
      settings.Add(NotificationMessageTypes.TMImportFinished, true);
      settings.Add(NotificationMessageTypes.TranslationBatch, false);
      settings.Add(NotificationMessageTypes.IsoRelationChanged, true);

      defaultSettings = settings;
    }

    /// <summary>
    /// Starts from the built-in switches with attachments on, KeepPMOnCC off and notifications
    /// enabled.
    /// </summary>
    public static NotificationSettings GetDefaultSettings()
    {
      NotificationSettings settings = new NotificationSettings();
      settings.AttachDistributionFile = true;
      settings.KeepPMOnCC = false;
      settings.EmailNotificationsDisabled = false;

      // A copy of the defaults is used, so later SetMessageEnabledState calls on these settings do
      // not change defaultSettings.
      settings.MessageSettings = new SerializableDictionary<NotificationMessageTypes, bool>(defaultSettings); // default

      return settings;
    }
  }
}
