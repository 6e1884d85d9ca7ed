/*
 * Exception for termbase application errors, with properties that build preset instances and a
 * check for the invalid-ID case.
 */
using System;
using RentaZo.Termbase.Common;
using System.Runtime.Serialization;

namespace RentaZo.Termbase
{
	[Serializable()]
	public class TBAppException : TBException
	{
    /// <summary>
    /// IsInvalidId compares the message with this text, so any TBAppException created with exactly
    /// this message counts, not only those from InvalidID.
    /// </summary>
    private readonly static string invalidId = "Invalid ID";

		public TBAppException( string message )
			: base( message )
		{
		}

		/// <summary>
		/// Used when a serialized instance is read back.
		/// </summary>
		protected TBAppException( SerializationInfo info, StreamingContext context )
			: base( info, context )
		{
		}

		/// <summary>
		/// Each get builds a new instance, so separate throws never share one exception object.
		/// </summary>
		public static TBAppException IDChanged { get { return new TBAppException( "ID has been changed" ); } }
    public static TBAppException InvalidID { get { return new TBAppException( invalidId ); } }
		public static TBAppException NotInDirectEditMode { get { return new TBAppException( "This function should be called only from direct edit" ); } }
    public static TBAppException NotInOfflineEditMode { get { return new TBAppException( "This function should be called only when offline editing" ); } }

    public bool IsInvalidId
    {
      get { return Message == invalidId; }
    }
	}
}
