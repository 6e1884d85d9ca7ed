/*
 * Front for an Aspose.Words DocumentBuilder: each property returns a fresh wrapper over the same
 * builder, so wrappers are cheap to get and all formatting set through them lands in the builder's
 * current state. Write adds text at the builder's cursor with that formatting, and PushFont and
 * PopFont save and restore the font around a change.
 */
using Aspose.Words.Tables;
using RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx
{
    using AsposeDocument = global::Aspose.Words.Document;

    internal class DocumentBuilder : IDocumentBuilder
    {
        private readonly global::Aspose.Words.DocumentBuilder _builder;

        public DocumentBuilder(global::Aspose.Words.DocumentBuilder builder)
        {
            _builder = builder;
        }

        public IDocument Document => new Document(_builder);

        public ITable Table => new Table(_builder);

        public IFont Font => new Font(_builder.Font);

        public IPage Page => new Page(_builder);

        public IParagraph Paragraph => new Paragraph(_builder);

        public void Write(string text) => _builder.Write(text);

        public void PushFont() => _builder.PushFont();

        public void PopFont() => _builder.PopFont();

        public void WithChangeTracking(
            string author,
            DateTime timeStamp,
            Action<Func<IReadOnlyCollection<global::Aspose.Words.Revision>>> action
        )
        {
            // Counting the existing revisions first lets the callback return only those past that
            // count; e.g. with 3 earlier revisions and 2 made in the action, it yields the items
            // at positions 3 and 4.
            int origRevisionCount = _builder.Document.Revisions.Count;

            _builder.Document.StartTrackRevisions(author, timeStamp);

            action.Invoke(() => _builder.Document.Revisions.Skip(origRevisionCount).ToArray());

            _builder.Document.StopTrackRevisions();
        }
    }
}
