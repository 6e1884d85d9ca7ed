/*
 * Builds the set of service operations callable without authentication, as
 * "ContractName/MethodName" strings, from methods that carry AnonymMethodAttribute on a type and
 * all its interfaces. Each public entry point supplies a predicate over the attribute. Clients are
 * matched by client-type flag, the MQ client by flag plus deployment mode, and the server accepts
 * every marked method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using Bridarix.Utils.WCF;

namespace RentaZo.Security.Common.Legacy
{
	public class MethodAuthHelperDAL : IMethodAuthHelperDAL
	{
		public bool IsMultiUserDeploymentMode
		{
			get { return RentaZo.Activator.Common.DeploymentMode.MultiUserDeploymentMode == RentaZo.Activator.Common.MultiUserDeploymentModes.MultiUser; }
		}
	}

	public static class MethodAuthHelper
	{
		public static HashSet<string> GetAnonymMethodsForClient(Type type, AuthorizationClientType clientType)
		{
			if (clientType == AuthorizationClientType.MqClient)
			{
				// MQ clients need the deployment-mode check, so this entry point refuses them.
				throw new InvalidOperationException(string.Format("Call {0} for the client type {1}", nameof(GetAnonymMethodsForMqClient), AuthorizationClientType.MqClient));
			}

			var methods = getAnonymMethods(
				type,
				attribute => attribute.ClientType.HasFlag(clientType));

			return methods;
		}

		public static HashSet<string> GetAnonymMethodsForMqClient(Type type, IMethodAuthHelperDAL methodAuthHelperDAL)
		{
			// Read once, so the predicate uses the same mode for every method.
			var isMultiUserDeploymentMode = methodAuthHelperDAL.IsMultiUserDeploymentMode;
			Predicate<AnonymMethodAttribute> b = (attribute => attribute.ClientType.HasFlag(AuthorizationClientType.MqClient) && (!attribute.OnlyInMultiUserDeploymentMode || isMultiUserDeploymentMode));
			return getAnonymMethods(type, b);
		}

		public static HashSet<string> GetAnonymMethodsForServer(Type type)
		{
			var methods = getAnonymMethods(
				type,
				attribute => true);

			return methods;
		}

		private static HashSet<string> getAnonymMethods(Type type, Predicate<AnonymMethodAttribute> isCurrentlyAnonym)
		{
			var methods = new HashSet<string>();
			// The type itself is searched too, so marks declared on a class count as well as those
			// on its contracts.
			var typesForMethodSearch = new Type[] { type }.Concat(type.GetInterfaces());
			foreach (var interfaceType in typesForMethodSearch)
				addAnonymMethodsOfInterface(interfaceType, isCurrentlyAnonym, methods);

			return methods;
		}

		private static void addAnonymMethodsOfInterface(Type interfaceType, Predicate<AnonymMethodAttribute> isCurrentlyAnonym, HashSet<string> methods)
		{
			var serviceContractAttribute = interfaceType.GetCustomAttribute<ServiceContractAttribute>(false);
			// Example: a contract named "Orders" with a marked method Ping yields "Orders/Ping";
			// without a Name, the interface's own name is used.
			var serviceContractName = serviceContractAttribute?.Name ?? interfaceType.Name;
			foreach (var method in interfaceType.GetMethods())
			{
				var anonymMethodAttribute = method.GetCustomAttribute<AnonymMethodAttribute>(false);
				if (anonymMethodAttribute != null && isCurrentlyAnonym(anonymMethodAttribute))
					methods.Add(serviceContractName + "/" + method.Name);
			}
		}
	}
}
