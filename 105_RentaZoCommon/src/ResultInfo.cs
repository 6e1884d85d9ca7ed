/*
 * Holds an immutable outcome: a status, a main message and a detailed message. GetDisplayString
 * joins the two messages with a blank line, and Equals and GetHashCode compare all three fields by
 * value.
 */
using System;

namespace RentaZo.Common
{
    [Serializable]
    public class ResultInfo
    {
        public readonly ResultStatus ResultStatus;
        public readonly string MainMessage;
        public readonly string DetailedMessage;

        public ResultInfo(ResultStatus resultStatus, string mainMessage, string detailedMessage)
        {
            ResultStatus = resultStatus;
            MainMessage = mainMessage;
            DetailedMessage = detailedMessage;
        }

        /// <summary>
        /// An empty string comes back only when both messages are empty. With main "Saved" and no
        /// detail the result is "Saved". With a null main and detail "x" it is "\r\n\r\nx".
        /// </summary>
        public string GetDisplayString()
        {
            if (string.IsNullOrEmpty(MainMessage) && string.IsNullOrEmpty(DetailedMessage))
                return string.Empty;

            if (string.IsNullOrEmpty(DetailedMessage))
                return MainMessage;

            return MainMessage + "\r\n\r\n" + DetailedMessage;
        }

        public ResultInfo Clone()
        {
            return new ResultInfo(ResultStatus, MainMessage, DetailedMessage);
        }

        public bool Equals(ResultInfo other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // The static object.Equals treats two null messages as equal.
            return Equals(other.ResultStatus, ResultStatus) && Equals(other.MainMessage, this.MainMessage) && Equals(other.DetailedMessage, this.DetailedMessage);
        }
    
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Only an exact type match counts, so an instance of a subclass never equals a
            // ResultInfo.
            if (obj.GetType() != typeof(ResultInfo)) return false;
            return Equals((ResultInfo)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the same three fields that Equals compares, so equal instances hash
                // alike. unchecked lets the multiplication wrap around.
                int result = ResultStatus.GetHashCode();
                result = (result * 397) ^ (this.MainMessage != null ? this.MainMessage.GetHashCode() : 0);
                result = (result * 397) ^ (this.DetailedMessage != null ? this.DetailedMessage.GetHashCode() : 0);
                return result;
            }
        }

        /// <summary>
        /// Uses Success status with an empty detail, so GetDisplayString returns just the
        /// description.
        /// </summary>
        public static ResultInfo CreateForInProgress(string operationDescription)
        {
            return new ResultInfo(ResultStatus.Success, operationDescription, string.Empty);
        }
    }
}
