/*
 * Captures an exception chain as data contract members. The constructor copies the message, stack
 * trace, help link, a type name with assembly and a user-exception flag, then recurses into the
 * inner exception. ToString renders the chain as one text block, with each inner detail nested
 * after its outer message.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;
using RentaZo.Common;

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

		public OldFaultDetail(Exception exception)
		{
			if (exception == null)
			{
				throw new ArgumentNullException("exception");
			}
			helpLink = exception.HelpLink;
			this.message = exception.Message;
			
			this.stackTrace = exception.StackTrace;
			this.isUserException = exception is UserException;
			// ReflectionHelper appends the assembly's display name, version included, to the full
			// type name.
			this.type = ReflectionHelper.GetNonVersionedAssembyQualifiedTypeName(exception.GetType());
			if (exception.InnerException != null)
			{
				this.innerException = new OldFaultDetail(exception.InnerException);
			}
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}\r\n{1}",
				new object[] { "FaultDetail:", this.ToStringHelper(false) });
		}

		private string ToStringHelper(bool isInner)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("{0}: {1}", this.Type, this.Message);
			if (this.InnerException != null)
			{
				// With outer A and inner B this gives "A: mA Fault InnerException: ----> B: mB",
				// then a line break, B's stack, the end marker line, and finally A's stack.
				stringBuilder.AppendFormat(" Fault InnerException: ----> {0}", this.InnerException.ToStringHelper(true));
			}
			else
			{
				stringBuilder.Append("\r\n");
			}
			stringBuilder.Append(this.StackTrace);
			if (isInner)
			{
				stringBuilder.AppendFormat("\r\n   {0}\r\n", "- End of FaultDetail inner - ");
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Deserialization skips the constructor and fills the members through these private
		/// setters.
		/// </summary>
		[DataMember]
		public string HelpLink
		{
			get
			{
				return this.helpLink;
			}
			private set
			{
				this.helpLink = value;
			}
		}

		[DataMember]
		public OldFaultDetail InnerException
		{
			get
			{
				return this.innerException;
			}
			private set
			{
				this.innerException = value;
			}
		}

		[DataMember]
		public string Message
		{
			get
			{
				return this.message;
			}
			private set
			{
				this.message = value;
			}
		}

		[DataMember]
		public string StackTrace
		{
			get
			{
				return this.stackTrace;
			}
			private set
			{
				this.stackTrace = value;
			}
		}

		[DataMember]
		public string Type
		{
			get
			{
				return this.type;
			}
			private set
			{
				this.type = value;
			}
		}

		[DataMember]
		public bool IsUserException
		{
			get
			{
				return this.isUserException;
			}
			private set
			{
				this.isUserException = value;
			}
		}
	}
}
