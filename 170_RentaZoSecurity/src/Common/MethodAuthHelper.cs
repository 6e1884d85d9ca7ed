/*
 * Builds sets of "InterfaceName/MethodName" strings for methods marked with AnonymMethodAttribute
 * on a type and all of its interfaces. A predicate chosen per caller decides which marked methods
 * count as anonymous, based on client type and deployment mode. The server variant accepts every
 * marked method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using Bridarix.Utils;
using Bridarix.Utils.WCF;

namespace RentaZo.Security.Common
{
    /// <summary>
    /// Abstracts the deployment-mode lookup so GetAnonymMethodsForMqClient can be given the mode
    /// from outside.
    /// </summary>
    public interface IMethodAuthHelperDAL
    {
        bool IsMultiUserDeploymentMode { get; }
    }

    public static class MethodAuthHelper
    {
        /// <summary>
        /// Call this method to get an enumerable containing the names of methods that do not
        /// require authentication on a client. The returned values are interface name + "/" + method name strings,
        /// e.g. "IProjectAccessClient/PingMultiUserServer".
        /// </summary>
        public static HashSet<string> GetAnonymMethodsForClient(Type type, AuthorizationClientType clientType)
        {
            return GetAnonymMethodsForClient(type, clientType, true);
        }

        /// <summary>
        /// The rentaZo client type is rejected here because its anonymous set also depends on the
        /// deployment mode; use GetAnonymMethodsForMqClient instead.
        /// </summary>
        public static HashSet<string> GetAnonymMethodsForClient(Type type, AuthorizationClientType clientType, bool isWcf)
        {
            if (clientType == AuthorizationClientType.rentaZo)
                throw new InvalidOperationException($"Call {nameof(GetAnonymMethodsForMqClient)} for the client type {AuthorizationClientType.rentaZo}");

            // Attribute client types are flags, so a method counts when its flags include the
            // requested type, even if others are set too.
            return GetAnonymMethods(type, attribute => attribute.ClientType.HasFlag(clientType), isWcf);
        }

        public static HashSet<string> GetAnonymMethodsForMqClient(Type type, IMethodAuthHelperDAL methodAuthHelperDAL)
        {
            return GetAnonymMethodsForMqClient(type, methodAuthHelperDAL, true);
        }

        public static HashSet<string> GetAnonymMethodsForMqClient(Type type, IMethodAuthHelperDAL methodAuthHelperDAL, bool isWcf)
        {
            bool isMultiUserDeploymentMode = methodAuthHelperDAL.IsMultiUserDeploymentMode;

            // For example, a method marked for rentaZo with OnlyInMultiUserDeploymentMode set
            // counts only in multi-user mode. The same method without that setting counts in every
            // mode.
            Predicate<AnonymMethodAttribute> anonymPredicate = attribute =>
                    attribute.ClientType.HasFlag(AuthorizationClientType.rentaZo) && (!attribute.OnlyInMultiUserDeploymentMode || isMultiUserDeploymentMode);

            return GetAnonymMethods(type, anonymPredicate, isWcf);
        }

        /// <summary>
        /// rentaZo Server policy case
        /// </summary>
        public static HashSet<string> GetAnonymMethodsForServer(Type type)
        {
            return GetAnonymMethods(type, attribute => true, true);
        }

        private static HashSet<string> GetAnonymMethods(Type type, Predicate<AnonymMethodAttribute> isCurrentlyAnonym, bool isWcf)
        {
            HashSet<string> anonymMethods = new HashSet<string>();

            // The type itself and every interface it implements are scanned, because GetMethods on
            // an interface does not return methods inherited from its base interfaces. Duplicate
            // names collapse in the HashSet.
            IEnumerable<Type> types = new[] { type }.Concat(type.GetInterfaces());

            foreach (Type serviceContractCandidateType in types)
            {
                AddAnonymMethodsOfInterface(serviceContractCandidateType, isCurrentlyAnonym, anonymMethods, isWcf);
            }

            return anonymMethods;
        }

        private static void AddAnonymMethodsOfInterface(Type interfaceType, Predicate<AnonymMethodAttribute> isCurrentlyAnonym, HashSet<string> methods, bool isWcf)
        {
            ServiceContractAttribute serviceContractAttribute = interfaceType.GetCustomAttribute<ServiceContractAttribute>(false);

            // For WCF the ServiceContract Name wins when set. For example, interface IFoo named
            // "Bar" yields "Bar/Ping" when isWcf is true and "IFoo/Ping" otherwise.
            string interfaceName = isWcf == false
                ? interfaceType.Name
                : serviceContractAttribute?.Name ?? interfaceType.Name;

            foreach (MethodInfo methodInfo in interfaceType.GetMethods())
            {
                // Only attributes declared directly on the method are read, because inherit is
                // false.
                AnonymMethodAttribute anonymMethodAttribute = methodInfo.GetCustomAttribute<AnonymMethodAttribute>(false);
                if (anonymMethodAttribute != null && isCurrentlyAnonym(anonymMethodAttribute))
                {
                    methods.Add(interfaceName + "/" + methodInfo.Name);
                }
            }
        }
    }
}
