/*
 * Holds a shared string identifier together with the style identifier paired with it.
 */
namespace RentaZo.DocConverters.XLSX
{
  internal struct StyleToSharedStringAssignment
  {
    public long SharedStringId;
    public int StyleId;
  }
}
