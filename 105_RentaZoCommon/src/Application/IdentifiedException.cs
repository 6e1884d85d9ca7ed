/*
 * Defines a family of serializable exceptions that carry a URL, a source name and a Guid along
 * with the message, so that they can be serialized, restored and rethrown with those values
 * intact. The base class writes the three extra fields into SerializationInfo before the base
 * Exception data, and reads them back in its protected constructor; every subclass chains to both.
 * The subclasses mainly differ in the label that srcName returns for ToString, and in static
 * factories that leave some fields null or Guid.Empty.
 */
using System;
using System.Runtime.Serialization;
using System.Text;

namespace RentaZo.Common.Application
{
    /// <summary>
    /// A serializable, identified exception, that is raised during a server-client command,
    /// and later restored and be reraised on the client site.
    /// </summary>
    [Serializable]
    public class IdentifiedException : Exception
    {
        /// <summary>
        /// Public and writable; both NotRegisteredOnServer subclasses assign it again after the
        /// base constructor has run.
        /// </summary>
        public Guid Guid;
        public string Url;
        public string Src;

        /// <summary>
        /// Subclasses override this to supply the label that ToString places between the Url and
        /// Guid parts; the base class returns Unknown.
        /// </summary>
        protected virtual string srcName() { return "Unknown"; }

        /// <summary>
        /// Builds one line from Url, the srcName label, Guid, Src and Message, writing ? for a null
        /// Url or Src, then appends only the inner exception's message on a new line, not its stack
        /// trace. For example, with Url null, Src "A" and label TM, it begins Source name:"?"; TM ;
        /// Guid:" and later shows Name:"A".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Source name:\"");
            sb.Append(Url ?? "?");
            sb.Append("\"; ");
            sb.Append(srcName());
            sb.Append(" ; Guid:\"");
            sb.Append(Guid);
            sb.Append("\"; Name:\"");
            sb.Append(Src ?? "?");
            sb.Append("\"");
            if (Message != null)
            {
                sb.Append("; Message:\"");
                sb.Append(Message);
                sb.Append("\"");
            }

            if (InnerException != null)
            {
                sb.Append("\r\n" + InnerException.Message);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Every other constructor chains here; message and innerException are passed unchanged to
        /// Exception.
        /// </summary>
        public IdentifiedException(string url, Guid guid, string src, string message, Exception innerException)
            : base(message, innerException)
        {
            Guid = guid;
            Url = url;
            Src = src;
        }

        /// <summary>
        /// Leaves Guid as Guid.Empty for callers that have no identifier.
        /// </summary>
        public IdentifiedException(string url, string src, string message, Exception innerException)
            : this(url, Guid.Empty, src, message, innerException)
        {
        }

        /// <summary>
        /// Deserialization constructor; it must read the same keys that GetObjectData writes. The
        /// Guid is stored in string form and parsed back with new Guid(string), which throws
        /// FormatException if the stored text is not a Guid.
        /// </summary>
        protected IdentifiedException(SerializationInfo info, StreamingContext context)
            :   base(info, context)
        {
            Url = info.GetString("Url");
            Src = info.GetString("Src");
            Guid = new Guid(info.GetString("Guid"));
        }

        /// <summary>
        /// Writes the extra fields under fixed keys and then the base Exception data, so renaming a
        /// key here needs the same change in the deserialization constructor.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Url", Url);
            info.AddValue("Src", Src);
            info.AddValue("Guid", Guid.ToString());
            base.GetObjectData(info, context);
        }
    }

    /// <summary>
    /// Labels its source as TM and replaces a null message with an empty string before passing it
    /// to Exception.
    /// </summary>
    [Serializable]
    public class TMIdentifiedException : IdentifiedException
    {
        protected override string srcName()
        {
            return "TM";
        }

        public TMIdentifiedException(string url, Guid tmGuid, string tmName, string message, Exception innerException)
            : base(url, tmGuid, tmName, message ?? "", innerException)
        {
        }

        protected TMIdentifiedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Only a name is known here, so Url is null and Guid is Guid.Empty.
        /// </summary>
        public static TMIdentifiedException CreateFromTM(string tmName, string message, Exception innerException)
        {
            return new TMIdentifiedException(null, Guid.Empty, tmName, message, innerException);
        }

        public static TMIdentifiedException CreateFromAll(string url, Guid tmGuid, string tmName, string message, Exception innerException)
        {
            return new TMIdentifiedException(url, tmGuid, tmName, message, innerException);
        }
    }

    /// <summary>
    /// TB variant with no Guid parameter, so Guid stays Guid.Empty unless a subclass sets it; its
    /// factories choose which of Url and Src are null.
    /// </summary>
    [Serializable]
    public class TBIdentifiedException : IdentifiedException
    {
        protected override string srcName()
        {
            return "TB";
        }

        public TBIdentifiedException(string url, string src, string message, Exception innerException)
            : base(url, src, message, innerException)
        {
        }

        protected TBIdentifiedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        public static TBIdentifiedException CreateFromUrl(string url, string message, Exception innerException)
        {
            return new TBIdentifiedException(url, null, message, innerException);
        }

        public static TBIdentifiedException CreateFromTB(string tb, string message, Exception innerException)
        {
            return new TBIdentifiedException(null, tb, message, innerException);
        }

        public static TBIdentifiedException CreateFromAll(string url, string tb, string message, Exception innerException)
        {
            return new TBIdentifiedException(url, tb, message, innerException);
        }
    }

    /// <summary>
    /// Uses the Guid both as Guid and, prefixed with "Guid: ", as the Src text, so ToString shows
    /// it twice.
    /// </summary>
    [Serializable]
    public class TBNotRegisteredOnServerException : TBIdentifiedException
    {
        public TBNotRegisteredOnServerException(string url, Guid src, string message, Exception innerException) 
            : base(url, "Guid: " + src, message, innerException)
        {
            // Needed because the TB base constructor leaves Guid as Guid.Empty.
            Guid = src;
        }

        protected TBNotRegisteredOnServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        public static TBNotRegisteredOnServerException CreateFromTB(Guid tb, string message, Exception innerException)
        {
            return new TBNotRegisteredOnServerException(null, tb, message, innerException);
        }

        public static TBNotRegisteredOnServerException CreateFromAll(string url, Guid tb, string message, Exception innerException)
        {
            return new TBNotRegisteredOnServerException(url, tb, message, innerException);
        }
    }

    /// <summary>
    /// Adds RegisteredButDeleted, which it writes under its own key before the inherited fields and
    /// reads back after them.
    /// </summary>
    [Serializable]
    public class TMNotRegisteredOnServerException : TMIdentifiedException
    {
        public bool RegisteredButDeleted;

        public TMNotRegisteredOnServerException(string url, Guid src, bool registeredButDeleted, string message, Exception innerException) 
            : base(url, src, "Guid: " + src, message, innerException)
        {
            Guid = src;
            RegisteredButDeleted = registeredButDeleted;
        }

        protected TMNotRegisteredOnServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The cast unboxes the stored bool; data written without this key makes GetValue throw
            // SerializationException.
            RegisteredButDeleted = (bool)info.GetValue("RegisteredButDeleted", typeof(bool));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("RegisteredButDeleted", RegisteredButDeleted, RegisteredButDeleted.GetType());

            base.GetObjectData(info, context);
        }

        public static TMNotRegisteredOnServerException CreateFromAll(string url, Guid tb, bool registeredButDeleted, string message, Exception innerException)
        {
            return new TMNotRegisteredOnServerException(url, tb, registeredButDeleted, message, innerException);
        }
    }
}
