/*
 * Looks up localized strings by ID; GetTrickyString also takes an optional culture, null by
 * default.
 */
using System.Globalization;

#nullable enable
namespace RentaZo.Common.Interfaces
{
  public interface IResourceManager
  {
    string GetString(string resId);

    string GetTrickyString(string stringName, CultureInfo? cultureInfo = null);
  }
}
