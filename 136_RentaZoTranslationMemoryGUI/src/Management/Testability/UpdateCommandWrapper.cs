/*
 * Applies edited translation memory properties either to a local memory or to one on a server, and
 * sets its meta scheme when asked. UpdateCommandParameters holds the edited values next to the
 * current TMGlobalInfo, reports whether any of them differ, and copies them onto it. Both Try
 * methods do the actual update work through static delegates, and both return true whenever they
 * finish. Failures surface only as exceptions thrown from those delegates.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using RentaZo.Common.ResFx;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.GUI.Management.Testability
{
    internal class UpdateCommandWrapper
    {
        /// <summary>
        /// These delegates are static and writable: they default to TMFunctions, and reassigning
        /// one replaces every later call made through it by both Try methods.
        /// </summary>
        internal static Action<string, Guid, TMGlobalInfo> UpdateRemoteProperties = TMFunctions.UpdateRemoteProperties;
        internal static Action<TMEngineType, string, Guid, string, TMUpdateInfo> UpdateLocal = TMFunctions.UpdateLocal;
        internal static Action<TMGlobalInfo, TMMetaScheme> SetMetaScheme = TMFunctions.SetMetaScheme;

        internal static bool TryUpdateProperties(UpdateCommandParameters pack,
                                                 TMEngineType tmEngineType,
                                                 bool metaSchemeChanged,
                                                 TMMetaScheme metaScheme)
        {

            // The name is read before anything changes, so UpdateLocal receives the stored name to
            // locate the memory while TMUpdateInfo carries the new one; renaming A to B passes A
            // here and B inside the update info. This method does not write the new values onto
            // pack.updatableGlobalInfo.
            var oldName = pack.updatableGlobalInfo.Name;
            if (pack.IsGlobalInfoUpdateNeeded())
            {
                UpdateLocal(tmEngineType,
                            oldName,
                            pack.updatableGlobalInfo.Guid,
                            pack.directory,
                            new TMUpdateInfo(pack.tmName,
                                             pack.description,
                                             pack.clientID,
                                             pack.projectID,
                                             pack.defaultDomain,
                                             pack.defaultSubject,
                                             pack.readOnly,
                                             pack.storeDocumentName,
                                             pack.storeFullPath,
                                             tmEngineType));
            }

            // The meta scheme is set regardless of the property comparison, so it is applied even
            // when no other value changed.
            if (metaSchemeChanged)
            {
                SetMetaScheme(pack.updatableGlobalInfo,
                              metaScheme);
            }

            return true;
        }

        /// <summary>
        /// isUpdateNeeded reports whether any of the eleven compared fields differed, letting the
        /// caller tell a property update from a call that only applied the meta scheme.
        /// </summary>
        internal static bool TryUpdateRemoteProperties(UpdateCommandParameters pack,
                                                       TMEngineType tmEngineType,
                                                       bool metaSchemeChanged,
                                                       TMMetaScheme metaScheme,
                                                       string serverUrl,
                                                       out bool isUpdateNeeded)
        {
            var serverUrlChanged = !pack.updatableGlobalInfo.Url.Equals(serverUrl);
            // The URL is written onto the caller's info before the comparison and before any
            // server call, so it stays even if the remote update throws. Url is not among the
            // compared fields, so a changed server alone does not set isUpdateNeeded.
            pack.updatableGlobalInfo.Url = serverUrl;
            isUpdateNeeded = pack.IsGlobalInfoUpdateNeeded();

            if (isUpdateNeeded)
            {
                // The record copy is shallow, so the info is cloned. UpdateGlobalInfo writes to
                // the clone first; the caller's info takes the new values once the server accepts them.
                var packClone = pack with
                {
                    updatableGlobalInfo = (TMGlobalInfo)pack.updatableGlobalInfo.Clone()
                };
                packClone.UpdateGlobalInfo();

                // Type is reset to its default only on the clone sent to the server, so the
                // caller's info keeps its Type.
                packClone.updatableGlobalInfo.Type = default(ResourceType);
                UpdateRemoteProperties(serverUrl,
                                       packClone.updatableGlobalInfo.Guid,
                                       packClone.updatableGlobalInfo);
                // Reached only after UpdateRemoteProperties returns; if that call throws, the
                // caller's info keeps its old values apart from Url.
                pack.UpdateGlobalInfo();
            }

            if (metaSchemeChanged)
            {
                SetMetaScheme(pack.updatableGlobalInfo,
                              metaScheme);
            }

            return true;
        }

        /// <summary>
        /// The positional parameters become record properties, but updatableGlobalInfo is a
        /// reference, so UpdateGlobalInfo changes the shared info object rather than the record
        /// itself.
        /// </summary>
        internal record UpdateCommandParameters(TMGlobalInfo updatableGlobalInfo,
                                                string authorInfo,
                                                string clientID,
                                                string projectID,
                                                string defaultDomain,
                                                string defaultSubject,
                                                string description,
                                                bool readOnly,
                                                string directory,
                                                string tmName,
                                                bool storeDocumentName,
                                                bool storeFullPath)
        {
            internal bool IsGlobalInfoUpdateNeeded()
            {
                // Stops at the first differing field: with only the description changed, the first
                // five comparisons match and the sixth returns true. A null field on the info
                // throws NullReferenceException, while a null parameter compared against a
                // non-null field counts as changed.
                return !updatableGlobalInfo.AuthorInfo.Equals(authorInfo)
                       || !updatableGlobalInfo.ClientID.Equals(clientID)
                       || !updatableGlobalInfo.ProjectID.Equals(projectID)
                       || !updatableGlobalInfo.DefaultDomain.Equals(defaultDomain)
                       || !updatableGlobalInfo.DefaultSubject.Equals(defaultSubject)
                       || !updatableGlobalInfo.Description.Equals(description)
                       || !updatableGlobalInfo.ReadOnly.Equals(readOnly)
                       || !updatableGlobalInfo.Directory.Equals(directory)
                       || !updatableGlobalInfo.Name.Equals(tmName)
                       || !updatableGlobalInfo.StoreDocumentName.Equals(storeDocumentName)
                       || !updatableGlobalInfo.StoreFullPath.Equals(storeFullPath);
            }


            /// <summary>
            /// Copies the same eleven fields that IsGlobalInfoUpdateNeeded compares; Url, Guid and
            /// Type are left as they are.
            /// </summary>
            internal void UpdateGlobalInfo()
            {
                updatableGlobalInfo.AuthorInfo = authorInfo;
                updatableGlobalInfo.ClientID = clientID;
                updatableGlobalInfo.ProjectID = projectID;
                updatableGlobalInfo.DefaultDomain = defaultDomain;
                updatableGlobalInfo.DefaultSubject = defaultSubject;
                updatableGlobalInfo.Description = description;
                updatableGlobalInfo.ReadOnly = readOnly;
                updatableGlobalInfo.Directory = directory;
                updatableGlobalInfo.Name = tmName;
                updatableGlobalInfo.StoreDocumentName = storeDocumentName;
                updatableGlobalInfo.StoreFullPath = storeFullPath;
            }
        }
    }
}
