/*
 * Supplies a project discussion context from a server URL and user GUID given to the constructor,
 * which are returned unchanged.
 */
using System;
using RentaZo.Common.Interfaces;

namespace RentaZo.Controls.WPF.Discussion
{
    public class LocalProjectDiscussionContext : IProjectDiscussionContext
    {
        #region fields
        string serverUrl;
        Guid actualUserGuid;
        #endregion

        public LocalProjectDiscussionContext(string serverUrl, Guid actualUserGuid)
        {
            this.serverUrl = serverUrl;
            this.actualUserGuid = actualUserGuid;
        }

        /// <summary>
        /// Always true, so ProjectTopicsViewModel keeps topics of every relation type, not only
        /// project topics.
        /// </summary>
        public bool ServerHasWebTransLicence
        {
            get { return true; }
        }

        public string ServerUrl
        {
            get { return serverUrl; }
        }

        public Guid ServerProjectGuid
        {
            get { throw new NotImplementedException(); }
        }

        public Guid ActualUserGuid
        {
            get { return actualUserGuid; }
        }

        public bool ProjectContainsDocument(Guid documentGuid)
        {
            throw new NotImplementedException();
        }

        public bool TryGetDocument(Guid documentGuid, out string documentName, out string targetLang)
        {
            throw new NotImplementedException();
        }

        public bool OpenDocumentAndJumpToRow(Guid documentGuid, Guid rowGuid)
        {
            throw new NotImplementedException();
        }

        public bool ProjectAndDocDiscussionsAreDisabled()
        {
            throw new NotImplementedException();
        }

        public bool QTermDiscussionsAreDisabled(string serverUrl)
        {
            throw new NotImplementedException();
        }
        
        /// <summary>
        /// Always true, with no check of the user.
        /// </summary>
        public bool UserCanDeleteAnyComment()
        {
            return true;
        }
    }
}
