/*
 * Data holder pairing a section text pair with source and target end positions and a label flag.
 */
namespace RentaZo.DocConverters.MuLiDelimited;

internal class MetaInfo
{
	public SectionTextPair SectionTextPair { get; set; }

	public bool IncreaseLabel { get; set; }

	public int SourceEndPosition { get; set; }

	public int TargetEndPosition { get; set; }
}
