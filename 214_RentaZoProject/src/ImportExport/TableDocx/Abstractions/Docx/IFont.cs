namespace RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx
{
	/// <summary>
	/// Font settings for the export: name and size, each with a Bi variant, plus formatting,
	/// proofing, style, BiDi.
	/// </summary>
	public interface IFont
	{
		string Name { get; set; }

		string NameBi { get; set; }

		double Size { get; set; }

		double SizeBi { get; set; }

		Formatting Formatting { get; set; }

		bool NoProofing { get; set; }

		string StyleName { get; set; }

		bool BiDi { get; set; }
	}
}
