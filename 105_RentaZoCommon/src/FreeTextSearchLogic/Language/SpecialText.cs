/*
 * Named query element with no behavior of its own, fixed at Priority 60.
 */
namespace RentaZo.Common.FreeTextSearchLogic.Language
{
  public class SpecialText : LanguageElement
  {
    public SpecialText(string id)
    {
      this.ID = id;
      this.Priority = 60;
    }
  }
}
