/*
 * Builds the WPF rich-text details shown for a gateway event. GetDetails picks a localized format
 * string and a list of inline fills for the event type, then createInlineCollectionBasedonFormat
 * splits the format at its numbered placeholders and puts the fill at each placeholder's index in
 * its place. A null fill is a marker rather than text: the formatter passes it through unchanged,
 * and GetDetails swaps it for a clickable link that shows the site root URL. The helpers bold and
 * normal wrap a string as a one-element fill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Networking.Common.CMSGateway.Events;
using System.Windows.Documents;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace RentaZo.Project.ServerProject.CMSGateway {
    static partial class CGEventDetailsHelper {
        /// <summary>
        /// Returns an empty collection for event types not listed here. For the listed types, each
        /// placeholder index in the resource string selects the entry at that position in
        /// parameters, so the order of each list has to match its format string.
        /// </summary>
        public static InlineCollection GetDetails(this CGEventInfo eventInfo) {
            string message = null;
            // Entries are indexed by the {n} numbers in message, and the null entry marks where
            // the site link goes.
            List<IEnumerable<Inline>> parameters = null;
            switch (eventInfo.EventType) {
                case (byte)CGEventTypes.JobsBecameCompleted:
                    message = RentaZoResourceManager.Instance.GetTrickyString("CGEventDetails.JobsBecameCompleted");
                    // Job lines read "Name (Source - Target)", one per line, for example "Intro
                    // (en - de)\r\nOutro (en - fr)".
                    parameters = new List<IEnumerable<Inline>> {
                        bold(eventInfo.Details.AffectedJobs.Length.ToString()),
                        bold(eventInfo.RelatedConnection.ConnectionName),
                        null,
                        normal(string.Join("\r\n", eventInfo.Details.AffectedJobs.Select(j => string.Format("{0} ({1} - {2})", j.Name, j.SourceLang, j.TargetLang))))
                    };
                    break;
                case (byte)CGEventTypes.JobsReadyForDelivery:
                    message = RentaZoResourceManager.Instance.GetTrickyString("CGEventDetails.JobsReadyForDelivery");
                    parameters = new List<IEnumerable<Inline>> {
                        bold(eventInfo.RelatedProject.ProjectName),
                        bold(eventInfo.RelatedConnection.ConnectionName),
                        null,
                        normal(string.Join("\r\n", eventInfo.Details.AffectedJobs.Select(j => string.Format("{0} ({1} - {2})", j.Name, j.SourceLang, j.TargetLang))))
                    };
                    break;
                case (byte)CGEventTypes.JobDelivered:
                    // The as casts in this and the other cases rely on Details being the subtype
                    // that belongs to the event type. Otherwise they give null, and the member
                    // access on the result throws.
                    var deliveryDetails = eventInfo.Details as CGJobDeliveredDetails;
                    message = RentaZoResourceManager.Instance.GetTrickyString("CGEventDetails.JobDelivered");
                    parameters = new List<IEnumerable<Inline>> {
                        bold(eventInfo.Details.AffectedJobs.First().Name),
                        bold(deliveryDetails.ProjectName),
                        bold(eventInfo.RelatedConnection.ConnectionName),
                        null
                    };
                    break;
                case (byte)CGEventTypes.DeliveryFailed:
                    var failedDetails = eventInfo.Details as CGDeliveryFailedDetails;
                    message = RentaZoResourceManager.Instance.GetTrickyString("CGEventDetails.DeliveryFailed");
                    parameters = new List<IEnumerable<Inline>> {
                        bold(eventInfo.Details.AffectedJobs.First().Name),
                        bold(eventInfo.RelatedItem.ItemName),
                        bold(eventInfo.RelatedConnection.ConnectionName),
                        null,
                        normal(failedDetails.ErrorDescription)
                    };
                    break;
                case (byte)CGEventTypes.OrderReceived:
                    var receivedDetails = eventInfo.Details as CGOrderReceivedDetails;
                    message = RentaZoResourceManager.Instance.GetTrickyString("CGEventDetails.OrderReceived");
                    parameters = new List<IEnumerable<Inline>> {
                        bold(eventInfo.Details.AffectedJobs.Length.ToString()),
                        bold(eventInfo.RelatedItem.ItemName),
                        bold(eventInfo.RelatedConnection.ConnectionName),
                        null,
                        bold(receivedDetails.WorkflowName),
                        normal(string.Join("\r\n", eventInfo.Details.AffectedJobs.Select(j => string.Format("{0} ({1} - {2})", j.Name, j.SourceLang, j.TargetLang))))
                    };
                    break;
                case (byte)CGEventTypes.NewJobsWaiting:
                    message = RentaZoResourceManager.Instance.GetTrickyString("CGEventDetails.NewJobsWaiting");
                    parameters = new List<IEnumerable<Inline>> {
                        bold(eventInfo.Details.AffectedJobs.Length.ToString()),
                        bold(eventInfo.RelatedItem.ItemName),
                        bold(eventInfo.RelatedConnection.ConnectionName),
                        null,
                        normal(string.Join("\r\n", eventInfo.Details.AffectedJobs.Select(j => string.Format("{0} ({1} - {2})", j.Name, j.SourceLang, j.TargetLang))))
                    };
                    break;
                case (byte)CGEventTypes.ProjectCreated:
                    message = RentaZoResourceManager.Instance.GetTrickyString("CGEventDetails.ProjectCreated");
                    parameters = new List<IEnumerable<Inline>> {
                        bold(eventInfo.RelatedProject.ProjectName),
                        bold(eventInfo.RelatedItem.ItemName),
                        bold(eventInfo.Details.AffectedJobs.Length.ToString()),
                        bold(eventInfo.RelatedConnection.ConnectionName),
                        null
                    };
                    break;
                case (byte)CGEventTypes.ContentImported:
                    message = RentaZoResourceManager.Instance.GetTrickyString("CGEventDetails.ContentImported");
                    parameters = new List<IEnumerable<Inline>> {
                        bold(eventInfo.Details.AffectedJobs.Length.ToString()),
                        bold(eventInfo.RelatedConnection.ConnectionName),
                        null,
                        bold(eventInfo.RelatedProject.ProjectName),
                        bold(eventInfo.RelatedItem.ItemName),
                        normal(string.Join("\r\n", eventInfo.Details.AffectedJobs.Select(j => string.Format("{0} ({1} - {2})", j.Name, j.SourceLang, j.TargetLang))))
                    };
                    break;
                case (byte)CGEventTypes.ProjectCreationFailed:
                    var creationFailedDetails = eventInfo.Details as CGProjectCreationFailedDetails;
                    // Each failure picks a resource key from its FailureType, adding its
                    // RelatedItemCategory when that is non-empty, so the key is either
                    // "CGProjectCreationFailureTypes.X.Y" or "CGProjectCreationFailureTypes.X".
                    // The text for that key is then formatted with RelatedItemName as {0}. Select
                    // is lazy, so the lookups run only when failureTexts is joined below.
                    var failureTexts = creationFailedDetails.Failures.Select(f => string.Format(
                        RentaZoResourceManager.Instance.GetTrickyString(
                            !string.IsNullOrEmpty(f.RelatedItemCategory) ?
                                string.Format("CGProjectCreationFailureTypes.{0}.{1}", f.FailureType, f.RelatedItemCategory) :
                                string.Format("CGProjectCreationFailureTypes.{0}", f.FailureType)),
                        f.RelatedItemName));
                    // When UnknownFailures is null, only the typed failures are listed.
                    if (creationFailedDetails.UnknownFailures != null) {
                        // Union appends the unknown failure strings and drops duplicates,
                        // including texts repeated among the known failures.
                        failureTexts = failureTexts.Union(creationFailedDetails.UnknownFailures);
                    }
                    
                    message = RentaZoResourceManager.Instance.GetTrickyString("CGEventDetails.ProjectCreationFailed");
                    parameters = new List<IEnumerable<Inline>> {
                        bold(eventInfo.RelatedItem.ItemName),
                        bold(eventInfo.Details.AffectedJobs.Length.ToString()),
                        bold(eventInfo.RelatedConnection.ConnectionName),
                        null,
                        bold(string.Join("\r\n", failureTexts)),
                        normal(string.Join("\r\n", eventInfo.Details.AffectedJobs.Select(j => string.Format("{0} ({1} - {2})", j.Name, j.SourceLang, j.TargetLang))))
                    };
                    break;
                case (byte)CGEventTypes.ContentImportFailed:
                    var importFailedDetails = eventInfo.Details as CGContentImportFailedDetails;
                    message = RentaZoResourceManager.Instance.GetTrickyString("CGEventDetails.ContentImportFailed");
                    parameters = new List<IEnumerable<Inline>> {
                        bold(eventInfo.RelatedConnection.ConnectionName),
                        null,
                        bold(eventInfo.RelatedProject.ProjectName),
                        bold(eventInfo.RelatedItem.ItemName),
                        normal(importFailedDetails.ErrorDescription),
                        normal(string.Join("\r\n", eventInfo.Details.AffectedJobs.Select(j => string.Format("{0} ({1} - {2})", j.Name, j.SourceLang, j.TargetLang))))
                    };
                    break;
                default:
                    // A new Span gives an empty InlineCollection, so callers still receive a
                    // collection rather than null.
                    return new Span().Inlines;
            }
            // One link element is built per call and placed wherever the format refers to the null
            // fill.
            var link = new TextBlockEx {
                Text = eventInfo.Details.SiteRootUrl,
                Cursor = Cursors.Hand,
                ForceCursor = true,
                TextDecorations = TextDecorations.Underline,
                Foreground = new SolidColorBrush(Colors.Blue),
                TextWrapping = TextWrapping.Wrap
            };
            // The handler reads the URL from the sender's Text at click time.
            link.MouseDown += (sender, e) => {
                var url = ((TextBlockEx)sender).Text;
                Uri uri;
                // Only absolute http or https URLs are opened; any other SiteRootUrl is shown, but
                // clicking it does nothing.
                if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)) {
                    Process.Start(url);
                }
            };
            var span = new Span();
            foreach (var inline in createInlineCollectionBasedonFormat(message, parameters)) {
                // Null entries come through unchanged from the formatter and stand for the link.
                if (inline != null) {
                    span.Inlines.Add(inline);
                } else {
                    span.Inlines.Add(link);
                }
            }
            return span.Inlines;
        }

        /// <summary>
        /// Returns a one-element fill whose text sits in a Run wrapped in a Bold.
        /// </summary>
        private static IEnumerable<Inline> bold(string text) {
            return new Inline[] { new Bold(new Run(text)) };
        }

        /// <summary>
        /// A plain fill, as bold gives a bold one. Written from its callers (GetDetails); no part holds it.
        /// </summary>
        private static IEnumerable<Inline> normal(string text) {
            return new Inline[] { new Run(text) };
        }

        /// <summary>
        /// Creates a Collection of inline with formatted replace in plene
        /// </summary>
        /// <param name="format">format text example: "{0} hello {1} and {2}"</param>
        /// <returns>Colection of inlines</returns>
        private static IEnumerable<Inline> createInlineCollectionBasedonFormat(string format, IReadOnlyList<IEnumerable<Inline>> inlineFills, string placeHolderRegex = "{[0-9]*}") {
            var inlines = new List<Inline>();
            // Split yields one more part than there are matches, so text parts and placeholders
            // alternate, starting and ending with text. For example, "{0} hello {1}" gives the
            // parts "", " hello " and "", and the orders 0 and 1.
            var parts = Regex.Split(format, placeHolderRegex);
            MatchCollection matches = Regex.Matches(format, placeHolderRegex);
            var orders = new List<int>();

            foreach (var match in matches) {
                // Stripping the braces leaves the index. int.Parse needs at least one digit here,
                // and the index must be below the number of fills passed in.
                var order = match.ToString().Trim(new char[] { '{', '}' });
                orders.Add(int.Parse(order));
            }
            var count = parts.Count();
            for (var i = 0; i < count; i++) {
                inlines.Add(new Run(parts[i]));
                // A fill follows every part except the last, so the i-th placeholder in the text
                // always comes after part i.
                if (i != count-1) {
                    var inline = inlineFills[orders[i]];
                    if (inline != null) {
                        inlines.AddRange(inline);
                    } else {
                        // A null fill stays as a single null entry so the caller can put its own
                        // element in that spot.
                        inlines.Add(null);
                    }
                }
            }
            // A Run holding one space is always appended after the last part.
            inlines.Add(new Run(" "));
            return inlines;
        }
    }
}
