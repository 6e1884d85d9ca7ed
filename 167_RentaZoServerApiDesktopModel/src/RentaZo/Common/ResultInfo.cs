using System;

namespace RentaZo.Common.Legacy
{
    /// <summary>
    /// Contains the main result data of an atomic operation.
    /// </summary>
    public class ResultInfo
    {
        #region Public properties

        /// <summary>
        /// Common result status values.
        /// </summary>
        public enum ResultStatus { Raw = 0, Succeeded, Warning, Failed }

        /// <summary>
        /// Raw is 0, the enum default, so a status that is never set reads as Raw.
        /// </summary>
        private ResultStatus status = ResultStatus.Raw;
        /// <summary>
        /// The status of the operation.
        /// </summary>
        public ResultStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        private string mainMessage = null;
        /// <summary>
        /// Contains all and only relevant information about the result of the operation.
        /// If this object is not nulll, it must contain descriptive text regardless if the result was a success or not.
        /// However, a null object is accepted to signal success.
        /// </summary>
        public String MainMessage
        {
            get { return mainMessage; }
            set { mainMessage = value; }
        }

        private string detailedMessage = null;
        /// <summary>
        /// Technical, extraneous information about the operation.
        /// It may not be useful for the target user of the MainMessage. Ideally, higher categories of indirection
        /// eliminate the need for such information but communication of high complexity operations needs care when
        /// partitioning into blocks of such indirection. Therefore both the MainMessage and the DetailedMessage are
        /// often used during a single phase of signal forwarding in software.
        /// 
        /// Another successful usage of the DetailedMessage is when a novel or legacy client forwards a generic server
        /// error into an old, constant phrase of the client. A typical exampe is when an old Windows client receives a
        /// Microsoft .NET type error message. Unless otherwise noted, it usually just passes the full exceptional
        /// message into the MainMessage field and translates it to a constant phrase, storing the original phrasing
        /// into the DetailedMessage field. It then becomes clear to which environment part of the program bottom-down
        /// line to communicate and where to debug first after identifying with the complete message chain.
        /// </summary>
        public string DetailedMessage
        {
            get { return detailedMessage; }
            set { detailedMessage = value; }
        }

		/// <summary>
		/// Not in the protobuf registration, so this flag does not cross the wire and is false
		/// after deserialization.
		/// </summary>
		private bool isOperationInterrupted = false;
		/// <summary>
		/// Flags whether the operation was interrupted or not.
		/// </summary>
		public bool IsOperationInterrupted
		{
			get { return isOperationInterrupted; }
			set { isOperationInterrupted = value; }
		}

        #endregion

        #region Constructors

        /// <summary>
        /// Name says it all.
        /// </summary>
        public ResultInfo()
        {
        }

        /// <summary>
        /// Name says it all.
        /// </summary>
        public ResultInfo(ResultStatus status, string mainMessage)
        {
            // The fields are set directly, so this bypasses any logic a property setter might gain
            // later.
            this.status = status;
            this.mainMessage = mainMessage;
        }

        #endregion
    }
}
