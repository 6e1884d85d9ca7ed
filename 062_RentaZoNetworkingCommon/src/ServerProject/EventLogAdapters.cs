/*
 * Converts between the event-log model (EventLogEntry and its detail classes) and the alert model
 * (AlertInfo and its alert detail classes), both for single items and for whole collections. Each
 * direction switches on the entry or alert type and casts the unpacked details to the matching
 * class. It then builds the counterpart details and packs them to bytes with
 * ByteBuffer.CompactSaveAndGetBytes. Per-item helpers convert document and TM source records, the
 * list helpers call them, and the type branches call the list helpers. Only automation documents,
 * automation TMs and document import problems are handled; any other type throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Networking.Common.ServerProject
{
    public static class EventLogAdapters
    {
        /// <summary>
        /// Converts EventLogEntries to AlertCollection.
        /// </summary>
        public static AlertCollection ToAlertCollection(this EventLogEntryCollection eventLogEntries, Guid serverProjectGuid)
        {
            // Entries are converted in input order. If one conversion throws, no collection is
            // returned.
            List<AlertInfo> alerts = new List<AlertInfo>();

            // The single project Guid is handed to every alert. In the reverse direction
            // ToEventLogEntry builds entries without it.
            eventLogEntries.ForEach(e => { alerts.Add(e.ToAlert(serverProjectGuid)); });

            return new AlertCollection(alerts);
        }

        /// <summary>
        /// Converts EventLogEntry to AlertInfo.
        /// </summary>
        public static AlertInfo ToAlert(this EventLogEntry eventLogEntry, Guid serverProjectGuid)
        {
            // GetDetails output is cast directly, so the entry type and the details class must
            // agree. An AutomationDocuments entry holding other details throws
            // InvalidCastException here.
            if (eventLogEntry.EntryType == EventLogEntryType.AutomationDocuments)
            {
                EventLogAutomationDocumentDetails detail = (EventLogAutomationDocumentDetails)eventLogEntry.GetDetails();
                // The entry's event id travels inside the alert details rather than on AlertInfo
                // itself. ToEventLogEntry reads it back as ProblemId.
                AutomationDocumentAlertDetails alertDetails = new AutomationDocumentAlertDetails(
                    detail.TriggerType,
                    detail.ActionType,
                    eventLogEntry.EventId,
                    detail.GetDocumentAlertSourceInfo(), 
                    eventLogEntry.Exception);

                // Keeps the entry's Id, timestamp and severity, so an alert made here and turned
                // back by ToEventLogEntry has the same Id. The details go in as compact bytes.
                return AlertInfo.CreateWithId_ForDBOnly(eventLogEntry.Id,
                                                        serverProjectGuid,
                                                        eventLogEntry.TimeStamp,
                                                        eventLogEntry.Severity,
                                                        null,
                                                        null,
                                                        null,
                                                        eventLogEntry.EntryType,
                                                        Bridarix.Utils.Serialization.ByteBuffer.CompactSaveAndGetBytes(alertDetails));
            }
            else if (eventLogEntry.EntryType == EventLogEntryType.AutomationTMs)
            {
                // Same shape as the documents branch, but the source list holds TM records built
                // by GetTMAlertSourceInfo.
                EventLogAutomationTMDetails detail = (EventLogAutomationTMDetails)eventLogEntry.GetDetails();
                AutomationTMAlertDetails alertDetails = new AutomationTMAlertDetails(
                    detail.TriggerType,
                    detail.ActionType,
                    eventLogEntry.EventId,
                    detail.GetTMAlertSourceInfo(),
                    eventLogEntry.Exception);

                return AlertInfo.CreateWithId_ForDBOnly(eventLogEntry.Id,
                                                        serverProjectGuid,
                                                        eventLogEntry.TimeStamp,
                                                        eventLogEntry.Severity,
                                                        null,
                                                        null,
                                                        null,
                                                        eventLogEntry.EntryType,
                                                        Bridarix.Utils.Serialization.ByteBuffer.CompactSaveAndGetBytes(alertDetails));
            }
            else if (eventLogEntry.EntryType == EventLogEntryType.DocumentImportProblem)
            {
                // Import problems have no event id and no trigger or action type. Only the file
                // path, target language codes, import action and exception move across.
                EventLogDocumentImportProblemDetails detail = (EventLogDocumentImportProblemDetails)eventLogEntry.GetDetails();
                DocumentImportProblemAlertDetails alertDetails = new DocumentImportProblemAlertDetails(detail.SourceFilePath,
                                                                                                       detail.TargetLangCodes,
                                                                                                       detail.ImportAction,
                                                                                                       eventLogEntry.Exception);

                return AlertInfo.CreateWithId_ForDBOnly(eventLogEntry.Id,
                                                        serverProjectGuid,
                                                        eventLogEntry.TimeStamp,
                                                        eventLogEntry.Severity,
                                                        null,
                                                        null,
                                                        null,
                                                        eventLogEntry.EntryType,
                                                        Bridarix.Utils.Serialization.ByteBuffer.CompactSaveAndGetBytes(alertDetails));
            }

            // Reached for any other entry type. There is no fallback alert, so one such entry
            // makes ToAlertCollection throw for the whole batch.
            throw new ApplicationException("Unexpected case.");
        }

        /// <summary>
        /// Converts EventLogDocumentInfo to DocumentOrDivisionAlertSourceInfo.
        /// </summary>
        public static DocumentOrDivisionAlertSourceInfo ToDocumentAlertSourceInfo(this EventLogDocumentInfo eventLogDocumentInfo)
        {
            // Copies field for field; DocumentGuid becomes DocumentOrDivisionGuid.
            return new DocumentOrDivisionAlertSourceInfo(eventLogDocumentInfo.DocumentGuid, eventLogDocumentInfo.DocumentName, eventLogDocumentInfo.LanguageCode);
        }

        /// <summary>
        /// Converts EventLogTMInfo to TMAlertSourceInfo.
        /// </summary>
        public static TMAlertSourceInfo ToTMAlertSourceInfo(this EventLogTMInfo eventLogTMInfo)
        {
            return new TMAlertSourceInfo(eventLogTMInfo.TMGuid, eventLogTMInfo.TMName, eventLogTMInfo.AssignmentLanguageCode);
        }

        /// <summary>
        /// Gets list of DocumentOrDivisionAlertSourceInfo from EventLogDocumentInfo.
        /// </summary>
        public static List<DocumentOrDivisionAlertSourceInfo> GetDocumentAlertSourceInfo(this EventLogAutomationDocumentDetails details)
        {
            // Keeps the order of details.Documents; an empty list gives an empty result.
            List<DocumentOrDivisionAlertSourceInfo> result = new List<DocumentOrDivisionAlertSourceInfo>();

            details.Documents.ForEach(doc => { result.Add(doc.ToDocumentAlertSourceInfo()); });
            return result;
        }

        /// <summary>
        /// Gets list of TMAlertSourceInfo from EventLogTMInfo.
        /// </summary>
        public static List<TMAlertSourceInfo> GetTMAlertSourceInfo(this EventLogAutomationTMDetails details)
        {
            // Keeps the order of details.TMs; each item goes through ToTMAlertSourceInfo.
            List<TMAlertSourceInfo> result = new List<TMAlertSourceInfo>();

            details.TMs.ForEach(tm => { result.Add(tm.ToTMAlertSourceInfo()); });
            return result;
        }

        /// <summary>
        /// Converts AlertCollection to EventLogEntryCollection.
        /// </summary>
        public static EventLogEntryCollection ToEventLogEntryCollection(this AlertCollection alerts)
        {
            // Inverse of ToAlertCollection, converting in input order; any alert of an unhandled
            // type throws and stops the batch.
            List<EventLogEntry> eventLogEntries = new List<EventLogEntry>();

            alerts.ForEach(e => { eventLogEntries.Add(e.ToEventLogEntry()); });

            return new EventLogEntryCollection(eventLogEntries);
        }

        /// <summary>
        /// Converts AlertInfo to EventLogEntry.
        /// </summary>
        public static EventLogEntry ToEventLogEntry(this AlertInfo alert)
        {
            // Mirrors ToAlert: the alert type picks the details class, and a mismatched details
            // object fails on the cast.
            if (alert.AlertType == AlertType.AutomationDocuments)
            {
                AutomationDocumentAlertDetails alertDetails = (AutomationDocumentAlertDetails)alert.GetDetails();
                // ProjectScope is rebuilt as false because ToAlert never puts it into the alert
                // details. An entry with ProjectScope true therefore comes back false after a
                // round trip.
                EventLogAutomationDocumentDetails detail = new EventLogAutomationDocumentDetails(
                    alertDetails.TriggerType,
                    alertDetails.ActionType,
                    false,
                    alertDetails.GetEventLogDocumentInfo());

                // ProblemId is the event id that ToAlert stored in the details. ObsoleteData is
                // false for every entry built here.
                return new EventLogEntry(alert.Id,
                                         alert.TimeStamp,
                                         alert.Severity,
                                         alertDetails.ProblemId,
                                         alertDetails.Exception,
                                         alert.AlertType,
                                         Bridarix.Utils.Serialization.ByteBuffer.CompactSaveAndGetBytes(detail),
                                         ObsoleteData: false);
            }
            else if (alert.AlertType == AlertType.AutomationTMs)
            {
                AutomationTMAlertDetails alertDetails = (AutomationTMAlertDetails)alert.GetDetails();
                EventLogAutomationTMDetails detail = new EventLogAutomationTMDetails(
                    alertDetails.TriggerType,
                    alertDetails.ActionType,
                    alertDetails.GetEventLogTMInfo());

                // The TM list is rebuilt through GetEventLogTMInfo, keeping its order.
                return new EventLogEntry(alert.Id,
                                         alert.TimeStamp,
                                         alert.Severity,
                                         alertDetails.ProblemId,
                                         alertDetails.Exception,
                                         alert.AlertType,
                                         Bridarix.Utils.Serialization.ByteBuffer.CompactSaveAndGetBytes(detail),
                                         ObsoleteData: false);
            }
            else if (alert.AlertType == AlertType.DocumentImportProblem)
            {
                DocumentImportProblemAlertDetails alertDetails = (DocumentImportProblemAlertDetails)alert.GetDetails();
                EventLogDocumentImportProblemDetails detail = new EventLogDocumentImportProblemDetails(alertDetails.SourceFilePath,
                                                                                                       alertDetails.TargetLangCodes,
                                                                                                       alertDetails.ImportAction);

                // Import-problem alerts carry no event id, so 0 is written, the same value as
                // EventIdentifiers.UnexpectedError.
                return new EventLogEntry(alert.Id,
                                         alert.TimeStamp,
                                         alert.Severity,
                                         0,
                                         alertDetails.Exception,
                                         alert.AlertType,
                                         Bridarix.Utils.Serialization.ByteBuffer.CompactSaveAndGetBytes(detail),
                                         ObsoleteData: false);
            }

            // Any other alert type ends here, as in ToAlert.
            throw new ApplicationException("Unexpected case.");
        }

        /// <summary>
        /// Converts DocumentOrDivisionAlertSourceInfo to EventLogDocumentInfo.
        /// </summary>
        public static EventLogDocumentInfo ToEventLogDocumentInfo(this DocumentOrDivisionAlertSourceInfo documentAlertSourceInfo)
        {
            // Copies field for field; DocumentOrDivisionGuid becomes DocumentGuid.
            return new EventLogDocumentInfo(documentAlertSourceInfo.DocumentOrDivisionGuid, 
                                            documentAlertSourceInfo.DocumentName,
                                            documentAlertSourceInfo.LanguageCode);
        }

        /// <summary>
        /// Converts TMAlertSourceInfo to EventLogTMInfo.
        /// </summary>
        public static EventLogTMInfo ToEventLogTMInfo(this TMAlertSourceInfo tmAlertSourceInfo)
        {
            return new EventLogTMInfo(tmAlertSourceInfo.TMGuid,
                                      tmAlertSourceInfo.TMName,
                                      tmAlertSourceInfo.AssignmentLanguageCode);
        }

        /// <summary>
        /// Gets list of EventLogDocumentInfo from DocumentOrDivisionAlertSourceInfo.
        /// </summary>
        public static List<EventLogDocumentInfo> GetEventLogDocumentInfo(this AutomationDocumentAlertDetails details)
        {
            List<EventLogDocumentInfo> result = new List<EventLogDocumentInfo>();

            details.Documents.ForEach(doc => { result.Add(doc.ToEventLogDocumentInfo()); });
            return result;
        }

        /// <summary>
        /// Gets list of EventLogTMInfo from TMAlertSourceInfo.
        /// </summary>
        public static List<EventLogTMInfo> GetEventLogTMInfo(this AutomationTMAlertDetails details)
        {
            List<EventLogTMInfo> result = new List<EventLogTMInfo>();

            details.TMs.ForEach(tm => { result.Add(tm.ToEventLogTMInfo()); });
            return result;
        }

        /// <summary>
        /// Converts EventLogEntryFilter to AlertFilter.
        /// </summary>
        public static AlertFilter ToAlertFilter(this EventLogEntryFilter eventLogEntryFilter)
        {
            // Only the project Guid is taken from the filter.
            return new AlertFilter(eventLogEntryFilter.ProjectGuid);
        }
    }
}
