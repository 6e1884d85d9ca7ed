/*
 * Stores the automated action type as a string produced by EnumFutureCompatibleSerialization
 * rather than as the enum itself, and ConvertBack parses it back.
 */
using Bridarix.Utils.Serialization;
using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Networking.Common.ServerProject.DocumentHistory.PersistableDetails
{
    public class ArchAutomatedActionStartedHistoryDetails : ArchPersistableDocumentHistoryDetailsBase
    {
        public string ActionType;

        public ArchAutomatedActionStartedHistoryDetails()
        {

        }

        public ArchAutomatedActionStartedHistoryDetails(AutomatedActionStartedHistoryDetails details)
        {
            ActionType = EnumFutureCompatibleSerialization.Serialize(details.ActionType);
        }

        public override DocumentHistoryDetailsBase ConvertBack()
        {
            // default(AutomatedActionTypes) is passed as the fallback value to the parse call.
            return new AutomatedActionStartedHistoryDetails(EnumFutureCompatibleSerialization.TryDeseralizeWithFallback(ActionType, default(AutomatedActionTypes)));
        }
    }
}
