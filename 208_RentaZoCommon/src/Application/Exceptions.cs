using RentaZo.Common.Resources;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

#nullable enable

namespace RentaZo.Common.Application
{
	[Serializable]
	public class RentazoAppException : ApplicationException
	{
		public RentazoAppException(string message) 
			: base(message) 
		{
		}

		public RentazoAppException(string message, Exception internalexception) 
			: base(message, internalexception) 
		{
		}

		/// <summary>
		/// Needed so a serialized exception can be rebuilt across a remoting/WCF boundary.
		/// </summary>
		protected RentazoAppException(
			SerializationInfo info,
			StreamingContext context) : base (info,context){}
	}

	/// <summary>
	/// Lets callers replace an exception before it is described; return the same instance to leave
	/// it unchanged.
	/// </summary>
	public interface IExceptionTransformation
	{
		Exception Transform(Exception exception);
	}
	
	/// <summary>
	/// Identified exception. The idea is that in GetSomethingByGuid(Guid guid) calls, one can throw e.g. "StatisticsMethod was not found by the given guid" exceptions, if a special subclass of IdentifiedException 
	/// was thrown. For example, ResourceGuidNotFound maybe.
	/// </summary>
	[Serializable]
	public class IdentifiedException : Exception
	{
		public Guid Guid;
		public String Url;
		/// <summary>
		/// The source where from the exception is invoked, should contain a tm/tb name, if nonempty.
		/// </summary>
		public String Src;

		/// <summary>
		/// Overridden by subclasses to tag ToString output with the kind of resource.
		/// </summary>
		virtual protected string srcName() { return "Unknown";}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("Source name:\"");
			// The label says source name but the url is written here, and Src is written under
			// Name below.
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
				sb.Append("\r\n" + InnerException.Message);
			return sb.ToString();
		}

		/// <summary>
		/// Creates a new IdentifiedException instance by the source url(can contain server name optionally), a guid, a source name (the human readable tm name) and a message.
		/// </summary>
		/// <param name="url">The url of the object, or null.</param>
		/// <param name="guid">The Guid of the object, or Guid.Empty.</param>
		/// <param name="src">The name of the object, or null.</param>
		/// <param name="message">The message.</param>
		/// <param name="innerException">The inner exception</param>
		public IdentifiedException(string? url, Guid guid, string? src, string? message, Exception? innerException)
			: base(message, innerException)
		{
			this.Guid = guid;
			this.Url = url;
			this.Src = src;
		}

		/// <summary>
		/// Creates a new IdentifiedException instance with unknown guid.
		/// </summary>
		public IdentifiedException(string? url, string? src, string? message, Exception? innerException)
			: this(url, Guid.Empty, src, message, innerException) { }

		protected IdentifiedException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			// Serialization reads and writes these keys symmetrically with GetObjectData; renaming
			// one side breaks deserialization of older payloads.
			Url = info.GetString("Url")!;
			Src = info.GetString("Src")!;
			// The Guid travels as a string and is parsed back here.
			Guid = new Guid(info.GetString("Guid")!);
		}

		public override void GetObjectData(SerializationInfo? info, StreamingContext context)
		{
			info.AddValue("Url", Url);
			info.AddValue("Src", Src);
			info.AddValue("Guid", Guid.ToString());
			base.GetObjectData(info, context);
		}
	}

	#region Muse*Exception classes

	[Serializable]
	public class MuseCompositException : UserException
	{
		public MuseCompositException(ExceptionMessageSources exceptionMessageSource,
			string stringID,
			string[] arguments)
			: base(exceptionMessageSource, stringID, arguments) { }

		public MuseCompositException(ExceptionMessageSources exceptionMessageSource,
			string stringID,
			string[] arguments,
			Exception innerException)
			: base(exceptionMessageSource, stringID, arguments, innerException) { }

		protected MuseCompositException(SerializationInfo info, StreamingContext context) : base(info, context) { }

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}
	}

	[Serializable]
	public class MuseNotRegistered : MuseCompositException
	{
		public readonly Guid ResourceGuid;

		public MuseNotRegistered(Guid resourceGuid, ExceptionMessageSources messageSource,
			String stringID, String[] arguments) :
			base(messageSource, stringID, arguments)
		{
			ResourceGuid = resourceGuid;
		}

		protected MuseNotRegistered(SerializationInfo info,StreamingContext context)
		: base(info, context)
		{
			// Reads the key written by GetObjectData below; the two names must stay the same.
			ResourceGuid = (Guid)info.GetValue("ResourceGuid", typeof(Guid))!;
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			// Subclass fields are added before the base data, and the base does not write this
			// key.
			info.AddValue("ResourceGuid", ResourceGuid);
			base.GetObjectData(info, context);
		}
	}
	#endregion
}
