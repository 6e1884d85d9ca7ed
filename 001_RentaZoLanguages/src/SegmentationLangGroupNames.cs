/*
 * Names segmentation language groups, with None meaning no group.
 */
namespace RentaZo.Languages
{
    public enum SegmentationLangGroupNames
    {
        AllLists = 0, MainLists = 1, OnlyPunctuation = 2, CJK = 3, OnlyEnd = 4, None = 5
    }
}
