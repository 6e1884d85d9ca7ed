/*
 * Serializable UserException subtype with no state of its own; both constructors hand their
 * arguments straight to UserException, one building and one deserializing.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Common
{
	[Serializable()]
	public class ClientNeedRestartForResFx: UserException
	{
        public ClientNeedRestartForResFx(ExceptionMessageSources messageSource, string stringID, string[] arguments)
            : base(messageSource, stringID, arguments)
        {
        }

        protected ClientNeedRestartForResFx(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
