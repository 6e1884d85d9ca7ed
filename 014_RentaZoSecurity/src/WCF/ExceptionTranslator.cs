/*
 * Turns exceptions into more helpful ones after unwrapping TargetInvocationException layers.
 * Translate matches the unwrapped exception's full type name. For the recognised cases it wraps
 * the original in a new Exception with a fixed explanatory message. TranslateOnServerForClient
 * turns database errors into ApplicationException text. Unmatched exceptions are returned
 * unchanged.
 */
using System;
using System.Data.SqlClient;
using System.Reflection;

namespace RentaZo.Security.WCF
{
	public static class ExceptionTranslator
	{
		public static void TranslateAndThrow(Exception e)
		{
			throw Translate(e);
        }
        
        public static Exception TranslateOnServerForClient(Exception  e)
        {
            if ( e == null )
                throw new ArgumentNullException("Exception e");
            // Only the unwrapped exception is tested, but the returned exception and the message
            // text use the outer e.
            Exception meaningfulEx = GetMeaningfulException(e);
            SqlException sqlEx = meaningfulEx as SqlException;
            if (sqlEx == null)
                return e;
            // SQL Server error numbers 2627 and 2601 get the unique-key message; any other
            // SqlException gets the general database message.
            if (sqlEx.Number == 2627 || sqlEx.Number == 2601)
            {
                return new ApplicationException("A database unique key violation occured: " + e.ToString());
            }
            return new ApplicationException("A database related error occured: " + e.ToString());
        }
        

		public static Exception Translate(Exception e)
		{
			if (e == null)
				throw new ArgumentNullException("Exception e");
			Exception meaningfulException = GetMeaningfulException(e);
		    string msg;
			switch (meaningfulException.GetType().FullName)
			{
				case "System.Runtime.Serialization.InvalidDataContractException":
					string failTypeName = "xxx";
					// Example: the message Type 'A.B' cannot be serialized splits on apostrophes
					// into three parts, and pts[1] gives A.B. Without that prefix, or with fewer
					// than three parts, the placeholder xxx stays.
					if (meaningfulException.Message.StartsWith("Type '"))
					{
						string[] pts = meaningfulException.Message.Split(new char[] { '\'' });
						if (pts.Length >= 3)
						{
							failTypeName = pts[1];
						}
					}
					msg = "A WCF környezet arra panaszkodik, hogy a/az '" + failTypeName + "' típus nem sorosítható. Minden bizonnyal az történt, hogy a managerművelet paraméterében szereplő adatosztályt, annak ősét, vagy valamely mezőjének/propertyjének osztályát, nem láttad el [DataContract] attribútummal. A sorosítani kívánt mezőket/propertyket [DataMember] attribútummal kell ellátni. DataContext esetén legyen a SerializationMode unidirectional. Egy osztály akkor is sorosítható, ha a [Serializable] attribútummal rendelkezik.";
					return createTranslatedException(msg, e);

				case "System.InvalidOperationException":
					// Only a message that starts with this exact text is translated; any other
					// breaks out and the exception is returned as it is.
					if (!meaningfulException.Message.StartsWith("Service 'CommonReferenceService' has zero application (non-infrastructure) endpoints."))
						break;
					msg = "A WCF nem tudja inicializálni a végpontot. Minden bizonnyal az történt, hogy a managerinterfészt nem láttad el [ServiceContract], a műveleteit pedig [OperationContract] attribútumokkal.";
					return createTranslatedException(msg, e);

				case "System.Data.SqlClient.SqlException":
					if (!meaningfulException.Message.StartsWith("Service 'CommonReferenceService' has zero application (non-infrastructure) endpoints."))
						break;
					msg = "A WCF nem tudja inicializálni a végpontot. Minden bizonnyal az történt, hogy a managerinterfészt nem láttad el [ServiceContract], a műveleteit pedig [OperationContract] attribútumokkal.";
					return createTranslatedException(msg, e);
			}
			return e;
		}

		private static Exception createTranslatedException(string message, Exception e)
		{
			return new Exception(message, e);
		}

		public static Exception GetMeaningfulException(Exception e)
		{
			// Example: a TargetInvocationException wrapping another one that wraps a SqlException
			// yields the SqlException. An exception of any other type is returned even if it has
			// an inner one, and null input returns null.
			while (e != null)
			{
				Exception innerEx = e.InnerException;

				if (innerEx == null)
					return e;
				else if (e is TargetInvocationException)
					e = innerEx;
				else
					return e;
			}
			return e;
		}
	}
}
