/*
 * Serializable data holder describing one handoff stored on a server: identifiers for itself, its
 * master project and a user, that user's role as a raw byte, a checked-out flag, two timestamps
 * and a file name. Every property is a plain get/set over its private field with no validation, so
 * callers must supply consistent values.
 */
using System;

namespace RentaZo.Networking.Common.HandoffHub
{
    [Serializable]
    public class HandoffOnServerInfo
    {
        private Guid guid;
        private Guid masterProjectGuid;
        private Guid userID;
        /// <summary>
        /// Stored as a byte rather than an enum, so any value from 0 to 255 is accepted and nothing
        /// ties it to a defined role.
        /// </summary>
        private byte userRole;
        private bool checkedOut;
        private DateTime deadline;
        private DateTime created;
        private string fileName;

        public Guid Guid
        {
            get { return guid; }
            set { guid = value; }
        }

        public Guid MasterProjectGuid
        {
            get { return masterProjectGuid; }
            set { masterProjectGuid = value; }
        }

        public Guid UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        public byte UserRole
        {
            get { return userRole; }
            set { userRole = value; }
        }

        public bool CheckedOut
        {
            get { return checkedOut; }
            set { checkedOut = value; }
        }

        public DateTime Deadline
        {
            get { return deadline; }
            set { deadline = value; }
        }

        public DateTime Created
        {
            get { return created; }
            set { created = value; }
        }

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }
    }
}
