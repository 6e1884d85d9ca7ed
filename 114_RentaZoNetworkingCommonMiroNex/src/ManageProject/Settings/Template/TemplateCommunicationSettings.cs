/*
 * Holds whether communication is allowed, whether PMs are kept on CC, and the list of
 * NotificationMessageType values that are switched off.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template.Enums;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
  [DataContract]
  public class TemplateCommunicationSettings
  {
    /// <summary>
    /// The disabled-notifications list is kept by reference. Null and an empty list are both stored
    /// as given and are not told apart here.
    /// </summary>
    public TemplateCommunicationSettings(bool allowCommunication, bool keepPMsOnCC, List<NotificationMessageType> disabledNotifications)
    {
      AllowCommunication = allowCommunication;
      KeepPMsOnCC = keepPMsOnCC;
      DisabledNotifications = disabledNotifications;
    }

    [DataMember]
    public bool AllowCommunication { get; private set; }

    [DataMember]
    public bool KeepPMsOnCC { get; private set; }

    [DataMember]
    public List<NotificationMessageType> DisabledNotifications { get; private set; }
  }
}
