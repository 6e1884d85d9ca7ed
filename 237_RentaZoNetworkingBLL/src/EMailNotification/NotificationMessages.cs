/*
 * Defines e-mail notification messages whose subject and body templates come from the notification
 * string resources. Public string properties fill in the marked placeholders in those templates.
 * Each concrete message type names its resource keys in LoadSkeleton and LoadSubject, and the
 * Skeleton and Subject getters call these lazily. Messages travel as XML: GetXmlFromObject
 * serializes through the base type, so only types listed in XmlInclude can be written and then
 * read back by GetObjectFromXml. Templates are not serialized, so a deserialized message reloads
 * them from resources on first use.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using RentaZo.Common;
using System.Reflection;

namespace RentaZo.Networking.BLL.EMailNotification
{
    /// <summary>
    /// <c>NotificationMessageBase</c> objects represent the messages that can be delivered by the server.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(WorkForwardMessage))]
    [XmlInclude(typeof(DeadlineChangeMessage))]
    [XmlInclude(typeof(UserAssignedToMessage))]
    [XmlInclude(typeof(UserTakenFromMessage))]
    [XmlInclude(typeof(DistributionMessage))]
    [XmlInclude(typeof(UserAssignedToMessage))]
    [XmlInclude(typeof(WorkReturnMessage))]
    [XmlInclude(typeof(WorkflowStatusChangedMessage))]
    public abstract class NotificationMessageBase
    {
        /// <summary>
        /// Each PlaceHolder attribute pairs a token in the template with the property whose value
        /// replaces it in CreateMessageBody and CreateSubject.
        /// </summary>
        [PlaceHolder("{full_user_name}")]
        public string FullUserName { get; set; }

        [PlaceHolder("{login_name}")]
        public string LoginName { get; set; }

        [PlaceHolder("{server_url}")]
        public string ServerUrl { get; set; }

        [PlaceHolder("{project_name}")]
        public string ProjectName { get; set; }

        [PlaceHolder("{document_name}")]
        public string DocumentName { get; set; }

        [PlaceHolder("{role}")]
        public string Role { get; set; }

        /// <summary>
        /// Holds the body template, possibly with its placeholders already replaced; it is kept out
        /// of both binary and XML serialization.
        /// </summary>
        [NonSerialized]
        string _skeleton;

        [XmlIgnore]
        public string Skeleton
        {
            get
            {
                // An empty template counts as not loaded, so a template set to an empty string is
                // fetched from resources again on the next read.
                if (String.IsNullOrEmpty(_skeleton))
                {
                    this.LoadSkeleton();
                }
                return _skeleton;
            }
            set { _skeleton = value; }
        }

        [NonSerialized]
        string _subject;

        [XmlIgnore]
        public string Subject
        {
            get
            {
                if (String.IsNullOrEmpty(_subject))
                {
                    this.LoadSubject();
                }
                return _subject;
            }
            set { _subject = value; }
        }

        protected NotificationMessageBase() { }

        public virtual XElement GetXmlFromObject()
        {
            // The serializer is built for the base type and writes the derived type with an
            // xsi:type marker, which works only for types listed in XmlInclude.
            var ser = new XmlSerializer(typeof(NotificationMessageBase));
            using (var writer = new StringWriter())
            {
                ser.Serialize(writer, this);
                var xml = XDocument.Parse(writer.ToString());
                return xml.Root;
            }
        }

        public static NotificationMessageBase GetObjectFromXml(XElement message)
        {
            // A null element yields null rather than an exception.
            if (message == null)
            {
                return null;
            }
            var ser = new XmlSerializer(typeof(NotificationMessageBase));
            XmlReader reader = message.CreateReader();
            var result = (NotificationMessageBase)ser.Deserialize(reader);
            return result;
        }

        public virtual string CreateMessageBody()
        {
            // Collects every public property of the runtime type, including inherited ones, that
            // carries a PlaceHolder attribute, so subclass properties such as Deadline take part
            // too.
            var propsWithAttrs = from prop in this.GetType().GetProperties()
                                 from attr in prop.GetCustomAttributes(typeof(PlaceHolder), inherit: true)
                                 select new { attribute = (PlaceHolder)attr, property = prop };
            foreach (var entry in propsWithAttrs)
            {
                // Each pass stores the replaced text back into Skeleton, so the template is
                // consumed. For example "Role: {role}" with Role set to "Reviewer" becomes "Role:
                // Reviewer", and a later call finds no token to replace. A null property value
                // removes the token.
                this.Skeleton = this.Skeleton.Replace(entry.attribute.PlaceHolderValue, (string)entry.property.GetValue(this, null));
            }
            return this.Skeleton;
        }

        public virtual string CreateSubject()
        {
            var propsWithAttrs = from prop in this.GetType().GetProperties()
                                 from attr in prop.GetCustomAttributes(typeof(PlaceHolder), inherit: true)
                                 select new { attribute = (PlaceHolder)attr, property = prop };
            foreach (var entry in propsWithAttrs)
            {
                // Works like the body pass, overwriting Subject with the filled-in text.
                this.Subject = this.Subject.Replace(entry.attribute.PlaceHolderValue, (string)entry.property.GetValue(this, null));
            }
            return this.Subject;
        }

        /// <summary>
        /// Implementations must assign Skeleton; the getter returns whatever the field holds
        /// afterwards.
        /// </summary>
        protected abstract void LoadSkeleton();
        protected abstract void LoadSubject();
    }

    public class WorkflowStatusChangedMessage : NotificationMessageBase
    {
        /// <summary>
        /// Adds a {deadline} token on top of the base placeholders.
        /// </summary>
        [PlaceHolder("{deadline}")]
        public string Deadline { get; set; }

        protected override void LoadSkeleton()
        {
            var resourceManager = RentaZoResourceManager.Instance;
            this.Skeleton = resourceManager.GetNotificationString("Message.WorkflowStatus.ActiveUser");
        }

        protected override void LoadSubject()
        {
            var resourceManager = RentaZoResourceManager.Instance;
            this.Subject = resourceManager.GetNotificationString("Message.WorkflowStatus.Subject");
        }
    }

    public class WorkReturnMessage : NotificationMessageBase
    {
        [PlaceHolder("{deadline}")]
        public string Deadline { get; set; }

        /// <summary>
        /// WorkReturnMessage also fills {previous_role}, and its templates come from the WorkReturn
        /// resource keys.
        /// </summary>
        [PlaceHolder("{previous_role}")]
        public string PreviousRole { get; set; }

        protected override void LoadSkeleton()
        {
            var resourceManager = RentaZoResourceManager.Instance;
            this.Skeleton = resourceManager.GetNotificationString("Message.WorkReturn.Body");
        }

        protected override void LoadSubject()
        {
            var resourceManager = RentaZoResourceManager.Instance;
            this.Subject = resourceManager.GetNotificationString("Message.WorkReturn.Subject");
        }
    }
}
