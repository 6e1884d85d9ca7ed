/*
 * Holds one default ChangeTrackingState for each of four roles: translator, first reviewer, second
 * reviewer and PM.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template.Enums;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Template
{
  [DataContract]
  public class TemplateChangeTrackingProjectSettings
  {
    /// <summary>
    /// Each argument maps one-to-one to the property for the same role. ChangeTrackingState is an
    /// enum, so a member missing from serialized data keeps the enum's zero value rather than null,
    /// because deserialization does not run this constructor.
    /// </summary>
    public TemplateChangeTrackingProjectSettings(ChangeTrackingState defaultStateForTranslator, ChangeTrackingState defaultStateForReviewer1, ChangeTrackingState defaultStateForReviewer2, ChangeTrackingState defaultStateForPM)
    {
      DefaultStateForTranslator = defaultStateForTranslator;
      DefaultStateForReviewer1 = defaultStateForReviewer1;
      DefaultStateForReviewer2 = defaultStateForReviewer2;
      DefaultStateForPM = defaultStateForPM;
    }

    [DataMember]
    public ChangeTrackingState DefaultStateForTranslator { get; private set; }

    [DataMember]
    public ChangeTrackingState DefaultStateForReviewer1 { get; private set; }

    [DataMember]
    public ChangeTrackingState DefaultStateForReviewer2 { get; private set; }

    [DataMember]
    public ChangeTrackingState DefaultStateForPM { get; private set; }
  }
}
