/*
 * Holds one switch for whether delivery is allowed with QA errors; note the opposite wording of
 * PreventDeliveryOnQAError in TemplateWorkflowSettings.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.Options
{
    [DataContract]
    public class QAOptions
    {
        [DataMember]
        public readonly bool DeliverWithQAErrorsEnabled;

        public QAOptions(bool deliverWithQAErrorsEnabled)
        {
            DeliverWithQAErrorsEnabled = deliverWithQAErrorsEnabled;
        }
    }
}
