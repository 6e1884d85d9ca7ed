using System;

namespace RentaZo.Common
{
	/// <summary>
	/// Wrapper class, that is used to wrap certain objects that are accessed by the clients the way
	/// that they're only being accessed in the scope of a session (for example, when doing text
	/// analysis, we need to wrap a given TMIndexer or DBTransaction object, so that the client can
	/// only access the object that it has checked out of the selection for the analysis; and that for
	/// the whole duration of the analysis, the state of the TMIndexer object can be maintained).
	/// </summary>
	[Serializable]
	public class SessionStateCapableObject<T> : IDisposable, IBatchSessionState
	{
		/// <summary>
		/// Wrapped object that will be serialized between the client and the server.
		/// The object can then be processed on the client and will be serialized back
		/// and forth, so that the client can easily preserve the server-side state of
		/// the object during the operation.
		/// </summary>
		public T SessionState;
		
		/// <summary>
		/// Constructor that creates the wrapper object for the given underlying object.
		/// </summary>
		public SessionStateCapableObject(T underlyingObject)
		{
			SessionState = underlyingObject;
		}

		#region IBatchSessionState Members
		/// <summary>
		/// This member has an empty body, so calling it never changes any state of the wrapper or
		/// of SessionState.
		/// </summary>
		public void UpdateResourceLastUsedTime()
		{
		}
		#endregion
		
		#region IDisposable Members
		public void Dispose()
		{
			// Only a SessionState that implements IDisposable is disposed; for anything else,
			// Dispose does nothing.
			if(SessionState is IDisposable)
				((IDisposable)SessionState).Dispose();
		}
		#endregion

		public override string ToString()
		{
			// Throws NullReferenceException when SessionState is null, because ToString is called
			// on it directly.
			return base.ToString() + "<" + SessionState.ToString() + ">";
		}
	}
}
