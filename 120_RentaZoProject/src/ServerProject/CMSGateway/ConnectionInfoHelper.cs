/*
 * Builds WPF inlines for a connection summary by splitting a localized format string at its
 * numbered placeholders and filling each gap with bold text. The format and the client id pattern
 * come from the resource manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Documents;
using RentaZo.Common;

namespace RentaZo.Project.ServerProject.CMSGateway
{
    public static class ConnectionInfoHelper
    {
        public static IEnumerable<Inline> CreateInlinesCollectionForConnectionInfo(
            string connectionName,
            string cmsType,
            string clientName,
            string clientClientId,
            string sourceLanguage,
            string targetLanguages)
        {
            var format = RentaZoResourceManager
                            .Instance
                            .GetTrickyString("AddCGJobsToProjectViewModel.Summary.Format");

            var clientIdFormat = RentaZoResourceManager
                                    .Instance
                                    .GetTrickyString("AddCGJobsToProjectViewModel.Summary.ClientId");

            // Array positions match placeholder numbers: {0} connection, {1} CMS type, {2} client
            // name, {3} client id through its own pattern, {5} and {6} the languages.
            return CreateInlineCollectionBasedonFormat(
                        format,
                        new[]
                        {
                            Bold(connectionName),
                            Bold(cmsType),
                            Bold(clientName), Bold(string.Format(clientIdFormat, clientClientId)),
                            null,
                            Bold(sourceLanguage),
                            Bold(targetLanguages)
                        },
                        "{[0-9]*}");
        }

        private static IEnumerable<Inline> Bold(string text)
        {
            return new[] { new Bold(new Run(text)) };
        }

        private static IEnumerable<Inline> CreateInlineCollectionBasedonFormat(
            string format,
            IReadOnlyList<IEnumerable<Inline>> inlineFills,
            string placeHolderRegex = "{[0-9]*}")
        {
            var flow = new List<Inline>();
            // Split drops the placeholders themselves, so n placeholders leave n+1 text pieces,
            // and piece i is followed by the fill for the i-th placeholder.
            var strings = Regex.Split(format, placeHolderRegex);

            MatchCollection match = Regex.Matches(format, placeHolderRegex);

            var indexes = new List<int>();

            foreach (var m in match)
            {
                string trimmed = m.ToString().Trim(new char[] { '{', '}' });
                // Numbers are kept in order of appearance, so a translated format may reorder
                // placeholders; "{6} to {5}" gives 6 then 5.
                indexes.Add(int.Parse(trimmed));
            }

            var size = strings.Count();
            for (int i = 0; i < size; ++i)
            {
                flow.Add(new Run(strings[i]));
                if (i != size - 1)
                {
                    // Worked: "A {1} B {0}." splits into "A ", " B ", "."; output is Run "A ",
                    // fill 1, Run " B ", fill 0, Run ".", then the trailing space run.
                    var inlineElements = inlineFills[indexes[i]];

                    if (inlineElements != null)
                    {
                        flow.AddRange(inlineElements);
                    }
                    else
                    {
                        flow.Add(null);
                    }
                }
            }

            // A space run is added after the last text piece.
            flow.Add(new Run(" "));
            return flow;
        }
    }
}
