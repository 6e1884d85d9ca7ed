/*
 * Kinds of alignment link; Invalid is zero, so a default-initialized value reads as Invalid.
 */
namespace RentaZo.DocConverterConfiguration
{
    
    public enum AlignmLinkType
	{
        Invalid = 0,
        SourceOnly,
        TargetOnly,
        AutomaticLink,
        ManualLink
	} 
}
