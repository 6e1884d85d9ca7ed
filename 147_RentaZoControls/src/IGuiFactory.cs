/*
 * Declares a factory that builds GUI objects from source data, untyped or typed.
 */
namespace RentaZo.Controls
{
  public interface IGuiFactory
  {
    object CreateGuiObject(object sourceData);
    TTargetGui CreateGuiObject<TTargetGui>(object sourceData);
  }
}
