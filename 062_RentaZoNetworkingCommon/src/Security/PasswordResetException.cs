using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.Security
{
	/// <summary>
	/// Encapsulates a list of problems that occurred during a password reset, or a potential problem that was detected and 
	/// termiated before the entire password reset proccess was complete.
	/// </summary>
	[Serializable]
	public class PasswordResetException : Exception
	{
		/// <summary>
		/// Specifies the specific problem associated with each user where there was a problem resetting the password. Users not mentioned
		/// in the dictionary did not present any problems in the course of the password reset.
		/// 
		/// Note: if there are problems for <i>all</i> users, or for most of the users, it is likely that a generic <see cref="Exception"/>
		/// to signal the problem instead, since attempting to roll back the changes made so far in that situation would likely produce
		/// similarly many / all errors in undoing the changes.
		/// </summary>
		public readonly Dictionary<String, PasswordResetErrorType> ErrorsByUsername = new Dictionary<String, PasswordResetErrorType>();

		/// <summary>
		/// Base constructor, creates a <see cref="PasswordResetException"/> instance withou any additional information or errors specified.
		/// </summary>
		public PasswordResetException()
			: base()
		{ }

		/// <summary>
		/// Creates a <see cref="PasswordResetException"/> that indicates the expeption was caused by a problem with the password reset attempt for a given user.
		/// </summary>
		/// <param name="username">The name of the user for whom the password reset failed.</param>
		/// <param name="errorType">The cause of the failure.</param>
		public PasswordResetException(String username, PasswordResetErrorType errorType)
			: base()
		{
			// Dictionary.Add throws ArgumentNullException for a null username, so this constructor
			// never produces an exception keyed by null.
			ErrorsByUsername.Add(username, errorType);
		}

		/// <summary>
		/// Creates a <see cref="PasswordResetException"/> with the specified list of errors.
		/// </summary>
		/// <param name="errors">A list of errors encountered, associated with the username for which they occured</param>
		public PasswordResetException(IDictionary<String, PasswordResetErrorType> errors)
			: base()
		{
			// Copies the entries, so later changes to the caller's dictionary are not seen here; a
			// null errors argument throws instead of yielding an empty map.
			this.ErrorsByUsername = new Dictionary<string, PasswordResetErrorType>(errors);
		}
		/// <summary>
		/// Creates a <see cref="PasswordResetException"/> with a specified error message.
		/// </summary>
		/// <param name="message">The error message that describes the reason this exception is being thrown.</param>
		public PasswordResetException(String message)
			: base(message)
		{ }

		/// <summary>
		/// Creates a <see cref="PasswordResetException"/> with a specified error message and a reference to the inner <see cref="PasswordResetException"/> 
		/// that is the cause of this exception.
		/// </summary>
		/// <param name="message">The error message that describes the reason this exception is being thrown.</param>
		/// <param name="inner">The exception that is the cause of the current <see cref="PasswordResetException"/>. If <paramref name="inner"/>
		/// is a non-null reference, then the current exception is raised in a <see langword="catch" /> block that handles the
		/// inner exception. Otherwise, no error handlers are invoked.</param>
		public PasswordResetException(String message, Exception inner)
			: base(message, inner)
		{ }
		/// <summary>
		/// Used for serializing the exception.
		/// </summary>
		/// <param name="info">Serialization info, see <see cref="SerializationInfo"/>.</param>
		/// <param name="context">Serialization context, see <see cref="StreamingContext"/>.</param>
		protected PasswordResetException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// A payload written without the per-user errors leaves the map empty.
			try
			{
				var errors = (Dictionary<String, PasswordResetErrorType>)info.GetValue("ErrorsByUsername", typeof(Dictionary<String, PasswordResetErrorType>));
				if (errors != null)
					this.ErrorsByUsername = errors;
			}
			catch (SerializationException) { }
		}

		/// <summary>
		/// Writes the exception data, including the per-user errors, for serialization.
		/// </summary>
		/// <param name="info">Serialization info, see <see cref="SerializationInfo"/>.</param>
		/// <param name="context">Serialization context, see <see cref="StreamingContext"/>.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("ErrorsByUsername", ErrorsByUsername, typeof(Dictionary<String, PasswordResetErrorType>));
		}


	} // end of class PasswordResetException
}
