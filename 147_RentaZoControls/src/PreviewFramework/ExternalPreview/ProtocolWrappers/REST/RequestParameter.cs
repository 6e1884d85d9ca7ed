/*
 * Holds four read-only values set once in the constructor: a correlation Guid, a part count, a
 * last-part flag and a string parameter. Nothing is checked, so the values are kept exactly as
 * given.
 */
using System;

namespace RentaZo.Controls.PreviewFramework.ExternalPreview.ProtocolWrappers.REST
{
    class RequestParameter
    {
        public readonly Guid MessageCorrelationId;
        public readonly int NumberOfMessageParts;
        public readonly bool LastMessagePart;
        public readonly string Parameter;

        public RequestParameter(Guid messageCorrelationId, int numberOfMessageParts, bool lastMessagePart, string parameter)
        {
            this.MessageCorrelationId = messageCorrelationId;
            this.NumberOfMessageParts = numberOfMessageParts;

            this.LastMessagePart = lastMessagePart;
            this.Parameter = parameter;
        }
    }
}
