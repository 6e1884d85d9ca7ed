/*
 * Forwards termbase operations to a single WCF service client and turns the service's declared
 * faults into UserException instances that carry resource keys for user messages. Every public
 * method has the same shape: it calls the client, maps a known fault type to a reason string, and
 * lets createException pick the message key for that reason. SOAP faults leave the client in
 * place. Any other exception makes resetProxy abort the client and create a new one, and the
 * exception is then rethrown unchanged. All methods share the actualProxy field, which only
 * resetProxy replaces.
 */
using System;
using System.ServiceModel;
using RentaZo.Common.ResFx;
using RentaZo.Common;
using RentaZo.Common.LanguageTerminal.Proxies.TMTBService;

namespace RentaZo.Termbase.GUI.LanguageTerminal
{
    /// <summary>
    /// Wraps the operations of the LT Tb service proxy to add basic exception handling.
    /// If a non-fault exception occurs, this wrapper tears-down the current proxy and creates a new one.
    /// </summary>
    public class LTProxyWrapper
    {
        /// <summary>
        /// The client that every call goes through. After a non-fault failure it has been replaced,
        /// so the next call uses a fresh client.
        /// </summary>
        TMTBServiceClient actualProxy;

        /// <summary>
        /// The three reason strings are only keys passed from catch blocks to createException's
        /// switch and are never shown to the user. Any other value, including null, selects the
        /// generic message.
        /// </summary>
        private const string ReasonPermissionFault = "Permission";

        private const string ReasonServiceNotAvailableFault = "ServiceNotAvailable";

        private const string ReasonMaintenanceFault = "Maintenance";

        /// <summary>
        /// The first client is created here, so every method can use actualProxy at once.
        /// </summary>
        public LTProxyWrapper()
        {
            actualProxy = TMTBServiceClient.CreateClient();
        }

        /// <summary>
        /// Returns the service's per-segment hit arrays unchanged. The handler reads element i as
        /// the hits for the i-th string it sent.
        /// </summary>
        public TBHitsPerSegment[] LookupTerms(string tbGuid, string sourceLanguage, string targetLanguage, RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ArrayOfstring segments)
        {
            try
            {
                return actualProxy.LookupTerms(tbGuid, sourceLanguage, targetLanguage, segments);
            }
            catch (FaultException<ResourceNotFoundFault>)
            {
                // A missing TB becomes a message that names the guid, so the user can tell which
                // TB is no longer registered.
                throw createResourceNotFoundException(tbGuid);
            }
            catch (FaultException<PermissionFault>)
            {
                throw createException(ReasonPermissionFault);
            }
            catch (FaultException<ServiceNotAvailableFault>)
            {
                throw createException(ReasonServiceNotAvailableFault);
            }
            catch (FaultException<MaintenanceFault>)
            {
                throw createException(ReasonMaintenanceFault);
            }
            catch (FaultException<GenericFault>)
            {
                // GenericFault and untyped faults both end in the generic message, because
                // createException maps null to its default case.
                throw createException(null);
            }
            catch (FaultException)
            {
                // This catch must stay after every typed FaultException<T>. Those derive from
                // FaultException, and C# rejects a catch that an earlier catch already covers.
                throw createException(null);
            }
            catch (Exception)
            {
                // Only non-fault exceptions, such as communication or timeout failures, reach
                // here. The client is rebuilt before the rethrow, and throw; keeps the original
                // stack trace.
                resetProxy();
                throw;
            }
        }

        /// <summary>
        /// Uses the same fault mapping as LookupTerms and returns the service entry for entryId,
        /// which the handler converts with ToRentaZoEntry.
        /// </summary>
        public TermBaseEntry GetTBEntry(string tbGuid, int entryId)
        {
            try
            {
                return actualProxy.GetTBEntry(tbGuid, entryId);
            }
            catch (FaultException<ResourceNotFoundFault>)
            {
                throw createResourceNotFoundException(tbGuid);
            }
            catch (FaultException<PermissionFault>)
            {
                throw createException(ReasonPermissionFault);
            }
            catch (FaultException<ServiceNotAvailableFault>)
            {
                throw createException(ReasonServiceNotAvailableFault);
            }
            catch (FaultException<MaintenanceFault>)
            {
                throw createException(ReasonMaintenanceFault);
            }
            catch (FaultException<GenericFault>)
            {
                throw createException(null);
            }
            catch (FaultException)
            {
                throw createException(null);
            }
            catch (Exception)
            {
                resetProxy();
                throw;
            }
        }

        /// <summary>
        /// Returns nothing, so a failure reaches the caller only as one of the mapped exceptions or
        /// the rethrown original.
        /// </summary>
        public void AddTBEntry(string tbGuid, TermBaseEntry entry)
        {
            try
            {
                actualProxy.AddTBEntry(tbGuid, entry);
            }
            catch (FaultException<ResourceNotFoundFault>)
            {
                throw createResourceNotFoundException(tbGuid);
            }
            catch (FaultException<PermissionFault>)
            {
                throw createException(ReasonPermissionFault);
            }
            catch (FaultException<ServiceNotAvailableFault>)
            {
                throw createException(ReasonServiceNotAvailableFault);
            }
            catch (FaultException<MaintenanceFault>)
            {
                throw createException(ReasonMaintenanceFault);
            }
            catch (FaultException<GenericFault>)
            {
                throw createException(null);
            }
            catch (FaultException)
            {
                throw createException(null);
            }
            catch (Exception)
            {
                resetProxy();
                throw;
            }
        }

        /// <summary>
        /// termId is passed on as the service's entry key, and the handler supplies the entry's own
        /// ID here.
        /// </summary>
        public void UpdateTBEntry(string tbGuid, int termId, TermBaseEntry entry)
        {
            try
            {
                actualProxy.UpdateTBEntry(tbGuid, termId, entry);
            }
            catch (FaultException<ResourceNotFoundFault>)
            {
                throw createResourceNotFoundException(tbGuid);
            }
            catch (FaultException<PermissionFault>)
            {
                throw createException(ReasonPermissionFault);
            }
            catch (FaultException<ServiceNotAvailableFault>)
            {
                throw createException(ReasonServiceNotAvailableFault);
            }
            catch (FaultException<MaintenanceFault>)
            {
                throw createException(ReasonMaintenanceFault);
            }
            catch (FaultException<GenericFault>)
            {
                throw createException(null);
            }
            catch (FaultException)
            {
                throw createException(null);
            }
            catch (Exception)
            {
                resetProxy();
                throw;
            }
        }

        /// <summary>
        /// Same fault mapping as the other entry operations. Success is silent, and a TB the
        /// service does not know yields the not-registered message with the guid.
        /// </summary>
        public void DeleteTBEntry(string tbGuid, int entryId)
        {
            try
            {
                actualProxy.DeleteTBEntry(tbGuid, entryId);
            }
            catch (FaultException<ResourceNotFoundFault>)
            {
                throw createResourceNotFoundException(tbGuid);
            }
            catch (FaultException<PermissionFault>)
            {
                throw createException(ReasonPermissionFault);
            }
            catch (FaultException<ServiceNotAvailableFault>)
            {
                throw createException(ReasonServiceNotAvailableFault);
            }
            catch (FaultException<MaintenanceFault>)
            {
                throw createException(ReasonMaintenanceFault);
            }
            catch (FaultException<GenericFault>)
            {
                throw createException(null);
            }
            catch (FaultException)
            {
                throw createException(null);
            }
            catch (Exception)
            {
                resetProxy();
                throw;
            }
        }

        /// <summary>
        /// guid is passed as given, and a ResourceNotFoundFault puts that same string into the
        /// message.
        /// </summary>
        public TBInfo GetTBInfo(string guid)
        {
            try
            {
                return actualProxy.GetTBInfo(guid);
            }
            catch (FaultException<ResourceNotFoundFault>)
            {
                throw createResourceNotFoundException(guid);
            }
            catch (FaultException<PermissionFault>)
            {
                throw createException(ReasonPermissionFault);
            }
            catch (FaultException<ServiceNotAvailableFault>)
            {
                throw createException(ReasonServiceNotAvailableFault);
            }
            catch (FaultException<MaintenanceFault>)
            {
                throw createException(ReasonMaintenanceFault);
            }
            catch (FaultException<GenericFault>)
            {
                throw createException(null);
            }
            catch (FaultException)
            {
                throw createException(null);
            }
            catch (Exception)
            {
                resetProxy();
                throw;
            }
        }

        /// <summary>
        /// Catches no ResourceNotFoundFault or PermissionFault. If the service sends either one, it
        /// falls to the untyped FaultException catch and the user gets the generic message.
        /// </summary>
        public TBInfo[] ListTBs()
        {
            try
            {

                return actualProxy.ListTBs();
            }
            catch (FaultException<ServiceNotAvailableFault>)
            {
                throw createException(ReasonServiceNotAvailableFault);
            }
            catch (FaultException<MaintenanceFault>)
            {
                throw createException(ReasonMaintenanceFault);
            }
            catch (FaultException<GenericFault>)
            {
                throw createException(null);
            }
            catch (FaultException)
            {
                throw createException(null);
            }
            catch (Exception)
            {
                resetProxy();
                throw;
            }
        }

        #region "Auxiliary stuffs"

        /// <summary>
        /// Abort drops the channel at once instead of attempting a graceful Close, which a faulted
        /// WCF channel refuses by throwing. If CreateClient throws, actualProxy still refers to the
        /// aborted client.
        /// </summary>
        private void resetProxy()
        {
            actualProxy.Abort();
            actualProxy = TMTBServiceClient.CreateClient();
        }

        /// <summary>
        /// Builds the only exception whose message carries an argument: the guid with a "Guid: "
        /// prefix, as the single string in the argument array.
        /// </summary>
        private Exception createResourceNotFoundException(string guid)
        {
            return new UserException(
                ExceptionMessageSources.SYSTEM,
                "TB.NoLongerRegisteredOnLT.Msg",
                new string[]
                    {
                        "Guid: " + guid,
                    }
                );
        }

        /// <summary>
        /// Maps a reason to the resource key of a UserException from the SYSTEM source. For
        /// example, ReasonMaintenanceFault gives the Maintenance key, while null or an unknown
        /// string gives the generic error key. The exception is returned rather than thrown, so
        /// each catch block throws it itself.
        /// </summary>
        private Exception createException(string reason)
        {
            switch (reason)
            {
                case ReasonPermissionFault:
                    return new UserException(ExceptionMessageSources.SYSTEM, "Common.ExceptionHandler.NotEnoughRights");
                case ReasonServiceNotAvailableFault:
                    return new UserException(ExceptionMessageSources.SYSTEM, "Common.LanguageTerminal.ServiceNotAvailable.Msg");
                case ReasonMaintenanceFault:
                    return new UserException(ExceptionMessageSources.SYSTEM, "Common.LanguageTerminal.Maintenance.Msg");
                default:
                    return new UserException(ExceptionMessageSources.SYSTEM, "Common.LanguageTerminal.GenericError.Msg");
            }
        }

        #endregion
    }
}
