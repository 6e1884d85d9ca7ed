/*
 * Builds the export document through its table, font, page and paragraph, writes text, pushes and
 * pops the font, and runs an action under change tracking that can read revisions.
 */
using System;
using System.Collections.Generic;
using Aspose.Words;

namespace RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx
{
	public interface IDocumentBuilder
	{
		IDocument Document { get; }

		ITable Table { get; }

		IFont Font { get; }

		IPage Page { get; }

		IParagraph Paragraph { get; }

		void Write(string text);

		void PushFont();

		void PopFont();

		void WithChangeTracking(string author, DateTime timeStamp, Action<Func<IReadOnlyCollection<Revision>>> action);
	}
}
