using System;
using System.Reflection;

namespace Bridarix.Utils
{
    /// <summary>
    /// Creates objects by reflection through a (possibly non-public) constructor with the given parameter types.
    /// </summary>
    public static class ConstructionHelper
    {
        public static object ConstructObject(Type type)
        {
            return ConstructObject(type, null, null);
        }

        public static object ConstructObject(string assemblyQualifiedTypeName, Type[] parameterTypes, object[] parameters)
        {
            return ConstructObject(Type.GetType(assemblyQualifiedTypeName, true), parameterTypes, parameters);
        }

        public static object ConstructObject(Type type, Type[] parameterTypes, object[] parameters)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, parameterTypes ?? Type.EmptyTypes, null);
            if (ctor == null)
                throw new MissingMethodException(type.FullName, ".ctor");
            try
            {
                return ctor.Invoke(parameters);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }
}
