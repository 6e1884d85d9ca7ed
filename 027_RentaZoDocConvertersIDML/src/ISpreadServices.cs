/*
 * Declares one lookup that returns alt text from page items and a self id.
 */
using System.Collections.Generic;

namespace RentaZo.DocConverters.IDML
{
   public interface ISpreadServices
   {
      string GetAltTextForIdmlElement(List<PageItem> pageItems, string selfId);
   }
}
