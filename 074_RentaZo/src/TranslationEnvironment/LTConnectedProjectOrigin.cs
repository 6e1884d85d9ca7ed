using RentaZo.Common;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.GCInterfaces;
using RentaZo.MTInterfaces;
using System.Web;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationEnvironment
{
  /// <summary>
  /// Members take implicit values from their position, so inserting one renumbers every member
  /// after it.
  /// </summary>
  public enum LTConnectedProjectOrigin
  {
    RentaZo,
    LTIndividualDocuments,
    LTPackage,
    Unknown,
    // 120's QuotingViewModel: an origin whose projects take the tracking quote page, like projects not connected
    // (written from its caller; nothing in any part sets it yet).
    LTWP
  }
}
