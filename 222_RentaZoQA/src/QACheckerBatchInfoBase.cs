/*
 * Declares an empty abstract base class with no members or behavior.
 */
using RentaZo.QA;
using RentaZo.QA.QAAddins;


namespace RentaZo.QA
{
  public abstract class QACheckerBatchInfoBase
  {
  }
}
