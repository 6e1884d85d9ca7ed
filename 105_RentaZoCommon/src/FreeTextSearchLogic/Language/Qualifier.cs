/*
 * Named query element that carries an action to apply to a filter expression builder; every
 * qualifier has Priority 50.
 */
using System;

namespace RentaZo.Common.FreeTextSearchLogic.Language
{
  public class Qualifier : LanguageElement
  {
    public Action<FilterExpressionBuilder> ApplyQualifier;

    public Qualifier(string id, Action<FilterExpressionBuilder> applyQualifier)
    {
      this.ApplyQualifier = applyQualifier;
      this.ID = id;
      this.Priority = 50;
    }
  }
}
