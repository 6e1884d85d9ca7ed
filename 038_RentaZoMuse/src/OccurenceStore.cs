/*
 * Collects integer occurrences in an array that starts at eight slots and doubles when full;
 * frequency counts those stored.
 */
namespace RentaZo.Muse
{
  internal class OccurenceStore
  {
    public int[] occurenceList = new int[8];
    public int frequency;

    public void AddOccurence(int x)
    {
      if (frequency == occurenceList.Length)
      {
        System.Array.Resize(ref occurenceList, occurenceList.Length * 2);
      }
      occurenceList[frequency++] = x;
    }
  }
}
