using RentaZo.Common;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
   /// <summary>
   /// This exception is thrown if an update for a server project is ongoing and a synchronous task is called
   /// </summary>
   [Serializable]
   public class CpUpdateInProgressException : UserException
   {
      /// <summary>
      /// The message is given as a resource key, not as literal text.
      /// </summary>
      public CpUpdateInProgressException()
	     : base(ExceptionMessageSources.HardCoded, "ContentSourceProvider.ProjectIsBeingUpdatedError")
      {   
      }

      /// <summary>
      /// Needed so the exception can cross serialization boundaries.
      /// </summary>
      protected CpUpdateInProgressException( SerializationInfo info, StreamingContext context )
         : base( info, context )
      {
      }
   }
}
