/*
 * Container for nested exception types; ConnectToLTException only passes a message and an optional
 * inner exception to System.Exception.
 */
namespace RentaZo.Networking.Common.LanguageTerminal
{
  public class Exceptions
  {
    [System.Serializable]
    public class ConnectToLTException : System.Exception
    {
      public ConnectToLTException(string message)
        : base(message)
      {
      }

      public ConnectToLTException(string message, System.Exception inner)
        : base(message, inner)
      {
      }

      /// <summary>
      /// This constructor lets the serialization runtime rebuild the exception.
      /// </summary>
      protected ConnectToLTException(
        System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
      {
      }
    }
  }
}
