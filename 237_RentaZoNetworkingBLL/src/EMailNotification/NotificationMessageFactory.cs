/*
 * Maps a MessageTypes value to a new instance of the matching NotificationMessageBase subclass, so
 * callers can fill placeholders without naming concrete classes. The document-status and
 * project-status types throw NotImplementedException. Any value not listed returns null, so
 * callers must handle both outcomes.
 */
using System;

namespace RentaZo.Networking.BLL.EMailNotification
{    
    public class NotificationMessageFactory
    {

        /// <summary>
        /// Builds a new object on every call; nothing is cached or shared between calls.
        /// </summary>
        public NotificationMessageBase CreateMessage(MessageTypes currentMessageType)
        {
            switch (currentMessageType)
            {
                case MessageTypes.Distribution:
                    return new DistributionMessage();
                case MessageTypes.UserAssignedTo:
                    return new UserAssignedToMessage();
                case MessageTypes.UserTakenFrom:
                    return new UserTakenFromMessage();
                case MessageTypes.DocumentStatusChanged:
                    // Throws, whereas an unknown type falls to the default branch and yields null.
                    throw new NotImplementedException();
                case MessageTypes.ProjectStatusChanged:
                    throw new NotImplementedException();
                case MessageTypes.WorkForward:
                    return new WorkForwardMessage();
                case MessageTypes.WorkflowStatusChanged:
                    return new WorkflowStatusChangedMessage();
                case MessageTypes.DeadlineChanged:
                    return new DeadlineChangeMessage();
                case MessageTypes.WorkReturn:
                    return new WorkReturnMessage();
                default:
                    return null;
            }
        }
    }
}
