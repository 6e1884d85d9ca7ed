/*
 * Returns a new Engine.DiceCoeffComparator built from the given integer and a fixed true flag.
 */
namespace RentaZo.Muse
{
  public static class ComparatorFactory
  {
    public static IComparator CreateDice(int myParam)
    {
      return new Engine.DiceCoeffComparator(myParam, true);
    }
  }
}
