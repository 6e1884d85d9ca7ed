/*
 * Captures an exception's help link, message, stack trace, type name and user-exception flag as
 * data members. It recurses into the inner exception, so the whole chain becomes nested
 * OldFaultDetail objects, and ToString renders it as text.
 */
using System;
using System.ServiceModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;
using RentaZo.Common;
using RentaZo.Common.WCFCommunication;

namespace RentaZo.Security.WCF
{
	[DataContract]
	public class OldFaultDetail
	{
		private string helpLink;
		private OldFaultDetail innerException;
		private string message;
		private string stackTrace;
		private string type;
		private bool isUserException;
		/// <summary>
		/// The type name comes from ReflectionHelper.GetNonVersionedAssembyQualifiedTypeName, and
		/// isUserException is true only for UserException and its subclasses.
		/// </summary>
		public OldFaultDetail(Exception exception)
		{
			if (exception == null)
				throw new ArgumentNullException("exception");
			this.helpLink = exception.HelpLink;
			this.message = exception.Message;
			this.stackTrace = exception.StackTrace;
			this.isUserException = exception is UserException;
			this.type = ReflectionHelper.GetNonVersionedAssembyQualifiedTypeName(exception.GetType());
			if(exception.InnerException != null)
				this.innerException = new OldFaultDetail(exception.InnerException);
		}

		public override string ToString()
		{
			return string.Format(
				CultureInfo.InvariantCulture,
				"{0}\r\n{1}",
				"FaultDetail:",
				ToStringHelper(false)
			);
		
		}

		/// <summary>
		/// Writes Type: Message, then either the inner detail after an arrow or a line break, then
		/// the stack trace; inner levels close with an end marker. So a two-level chain prints the
		/// outer line, then the inner text with its marker, then the outer stack trace.
		/// </summary>
		private string ToStringHelper(bool isInner)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat(
				"{0}: {1}",
				this.Type,
				this.Message
			);
			if (this.InnerException != null)
				sb.AppendFormat(
					" Fault InnerException: ----> {0}",
					this.InnerException.ToStringHelper(true)
				);
			else
				sb.Append("\r\n");
			sb.Append(
				this.StackTrace
			);
			if (isInner)
			{
				sb.AppendFormat(
					"\r\n   {0}\r\n",
					"- End of FaultDetail inner - "
				);
			}
			return sb.ToString();
		}

		/// <summary>
		/// The setters are private, but the properties are data members, so serialization can fill
		/// them while other code can only read them.
		/// </summary>
		[DataMember]
		public string HelpLink
		{
			get { return helpLink; }
			private set { helpLink = value; }
		}

		[DataMember]
		public OldFaultDetail InnerException
		{
			get { return innerException; }
			private set { innerException = value; }
		}

		[DataMember]
		public string Message
		{
			get { return message; }
			private set { message = value; }
		}

		[DataMember]
		public string StackTrace
		{
			get { return stackTrace; }
			private set { stackTrace = value; }
		}

		[DataMember]
		public string Type
		{
			get { return type; }
			private set { type = value; }
		}

		[DataMember]
		public bool IsUserException
		{
			get { return isUserException; }
			private set { isUserException = value; }
		}
	}
}
