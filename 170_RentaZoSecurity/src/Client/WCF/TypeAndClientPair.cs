/*
 * Value-type key for the anonymous-method cache, equal when both the contract type and the client
 * kind match, with a hash that combines both.
 */
using System;
using Bridarix.Utils.WCF;
namespace RentaZo.Security.Client.WCF
{
    public struct TypeAndClientPair
    {
        public readonly Type Type;

        public readonly AuthorizationClientType Client;

        public TypeAndClientPair(Type type, AuthorizationClientType client)
        {
            Type = type;
            Client = client;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != typeof(TypeAndClientPair))
            {
                return false;
            }

            TypeAndClientPair pair = (TypeAndClientPair)obj;
            return Type == pair.Type && Client == pair.Client;
        }

        public override int GetHashCode()
        {
            // Multiply-and-add with 17 and 23 mixes both fields; overflow wraps in the default
            // unchecked context.
            int hash = 17;

            hash = hash * 23 + Type.GetHashCode();
            hash = hash * 23 + Client.GetHashCode();

            return hash;
        }
    }
}
