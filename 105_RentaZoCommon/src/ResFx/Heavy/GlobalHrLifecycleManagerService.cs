/*
 * Routes registration and disposal of heavy resources through one static instance of a subclass,
 * which does the actual bookkeeping. Each public static method acts only when Instance is set and
 * the resource type is in the shared type list. Otherwise registration is dropped silently, and
 * the disposal calls do not reach the instance. A subclass therefore has to assign Instance and
 * call RegisterLifecycleManagedResourceTypes before its resources are tracked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;

namespace RentaZo.Common.ResFx.Heavy
{
    public abstract class GlobalHrLifecycleManagerService
    {
        /// <summary>
        /// Assigned by a subclass; while it is null, every Safe method returns without forwarding
        /// anything.
        /// </summary>
        protected static GlobalHrLifecycleManagerService Instance;

        static readonly List<HeavyResourceTypes> lifecycleManagedResourceTypes = new List<HeavyResourceTypes>();

        protected abstract void RegisterResource(Guid key, ILifecycleManaged resource, ResourceOwnershipLevel resourceLevel,
            IResourceDisposalCondition disposalCondition, HeavyResourceTypes resourceType, LifecycleManagedResourceTag tag, string relatedResourceName);

        protected abstract bool TryDisposeUnregisterResource(Guid resourceKey);

        protected abstract void DisposeUnregisterResource(Guid resourceKey);

        /// <summary>
        /// Adds each type not already listed, so passing [A, A, B] to an empty list stores A and B
        /// once each.
        /// </summary>
        protected static void RegisterLifecycleManagedResourceTypes(HeavyResourceTypes[] resourceTypes)
        {
            foreach (var resourceType in resourceTypes)
            {
                if (!lifecycleManagedResourceTypes.Contains(resourceType))
                {
                    lifecycleManagedResourceTypes.Add(resourceType);
                }
            }
        }

        public static void RegisterResourceSafe(Guid key, ILifecycleManaged resource, ResourceOwnershipLevel resourceLevel,
            IResourceDisposalCondition disposalCondition, HeavyResourceTypes resourceType, LifecycleManagedResourceTag tag, string relatedResourceName)
        {
            if (Instance != null && lifecycleManagedResourceTypes.Contains(resourceType))
            {
                Instance.RegisterResource(key, resource, resourceLevel, disposalCondition, resourceType, tag, relatedResourceName);
            }
        }

        public static void RegisterResourceSafe(Guid key, ILifecycleManaged resource, ResourceOwnershipLevel resourceLevel,
            IResourceDisposalCondition disposalCondition, HeavyResourceTypes resourceType)
        {
            RegisterResourceSafe(key, resource, resourceLevel, disposalCondition, resourceType, LifecycleManagedResourceTag.Unknown, null);
        }

        /// <summary>
        /// Returns whether the call reached the instance; isDisposed stays true when it did not, so
        /// a null Instance yields false with isDisposed true.
        /// </summary>
        public static bool TryDisposeUnregisterResourceSafe(Guid resourceKey, HeavyResourceTypes resourceType, out bool isDisposed)
        {
            isDisposed = true;

            if (Instance == null || !lifecycleManagedResourceTypes.Contains(resourceType))
            {
                return false;
            }
            
            // Only here does isDisposed take the subclass's own result instead of the default.
            isDisposed = Instance.TryDisposeUnregisterResource(resourceKey);
            return true;
        }
        
        public static void DisposeUnregisterResourceSafe(Guid resourceKey, HeavyResourceTypes resourceType)
        {
            if (Instance == null || !lifecycleManagedResourceTypes.Contains(resourceType))
            {
                return;
            }
            
            Instance.DisposeUnregisterResource(resourceKey);
        }
    }
}
