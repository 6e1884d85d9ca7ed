/*
 * Wraps an Aspose.Words document for the table export: saving to a path, optimizing for a Word
 * version, adding properties, and creating character or paragraph styles.
 */
using Aspose.Words;

namespace RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx
{
	public interface IDocument
	{
		void Save(string filePath);

		void OptimizeFor(Aspose.Words.Settings.MsWordVersion version);

		void AddProperty(string key, string value);

		void AddProperty(string key, bool value);

		IFont DefaultFont { get; }

		Aspose.Words.Style CreateCharacterStyle(string name);

		Aspose.Words.Style CreateParagraphStyle(string name);
	}
}
