/*
 * Computes, for each timelog id, the minutes edited on that document under the id's role, opening
 * the documents through its own read-only scope on the project. The token is checked before the
 * scope opens and before each document, so cancelling throws OperationCanceledException between
 * documents rather than during one document's calculation. A repeated id makes Dictionary.Add
 * throw ArgumentException.
 */
using System.Collections.Generic;
using System.Threading;
using RentaZo.Translation;
using RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging;
using RentaZo.Project.LogicAndData;

namespace RentaZo.Project.LTTimeLogging
{
    internal class GetEditTimeAction
    {
        private ProjectDocument project;

        public GetEditTimeAction(ProjectDocument project)
        {
            this.project = project;
        }

        public Dictionary<LTTimelogID, int> DoAction(IEnumerable<LTTimelogID> documnetIDs, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            var result = new Dictionary<LTTimelogID, int>();
            using (TranslationDocCoreReadonlyScope readOnlyScope = new TranslationDocCoreReadonlyScope(project))
            {
                foreach (LTTimelogID docID in documnetIDs)
                {
                    token.ThrowIfCancellationRequested();
                    ReadOnlyDocumentCore document = readOnlyScope.OpenDocument(docID.DocumentGuid);
                    result.Add(docID, document.CalculateEditTimeInMinutes(docID.Role));
                }
            }
            return result;
        }
    }
}
